using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

using ApplicationException = Zaltenor.Toys.ApplicationException;
using Localizer = Zaltenor.MV.Localizer;
using Resources = Zaltenor.MV.Properties.Resources;
using Form = System.Windows.Forms.Form;
using Zaltenor.Toys;
using Zaltenor.MessageViewer.GUI;
using Zaltenor.MV.Actions;

namespace Zaltenor.MessageViewer.License
{
	/// <summary>
	/// License manager.
	/// </summary>
	static internal class LicManager
	{
		/// <summary>
		/// License type.
		/// </summary>
		static public LicType License
		{
			get
			{
				_ConstPolish();
				return _qlm.License();
			}
		}

		#region ---Destructor

		/// <summary>
		/// Cleanup.
		/// </summary>
		public static void Cleanup()
		{
			try
			{
				// Any failure is ignored, including the protector never having been created.
				_qlm.Dispose();
			}
			catch (Exception)
			{
			}
		}

		#endregion


		/// <summary>
		/// Days left.
		/// </summary>
		static public int DaysLeft
		{
			get
			{
				_ConstPolish();
				return _qlm.DaysLeft();
			}
		}


		/// <summary>
		/// Manual activation.
		/// </summary>
		static public bool ManualActivation
		{
			get
			{
				return _qlm.ManualActivation;
			}
			set
			{
				_qlm.ManualActivation = value;
			}
		}

		/// <summary>
		/// PC Key.
		/// </summary>
		static public string PcKey
		{
			get
			{
				_ConstPolish();
				return _qlm.PcKey();
			}
		}

		/// <summary>
		/// PC Id.
		/// </summary>
		static public string PcId
		{
			get
			{
				_ConstPolish();
				return _qlm.PcId();
			}
		}

		/// <summary>
		/// Serial Key.
		/// </summary>
		static public string SerialKey
		{
			get
			{
				_ConstPolish();
				return _qlm.SerialKey();
			}
		}

		/// <summary>
		/// Returns number of concurrent license.
		/// </summary>
		static public int NumberOfLicenses
		{
			get
			{
				_ConstPolish();
				return _qlm.NumberOfLicenses();
			}
		}

		/// <summary>
		/// Deactivate method.
		/// </summary>
		static public void Deactivate()
		{
			try
			{
				_ConstPolish();
				_qlm.Deactivate();
			}
			catch (EnvironmentException ee)
			{
				ee.Show();
			}
		}

		#region ---Open URL's

		/// <summary>
		/// Opens URL for license renewing (updating).
		/// </summary>
		public static void OpenBuyNowURL()
		{
			try
			{
				string url = "http://www.vendor.example/pstviewer/lite/buy/";
				if (!String.IsNullOrEmpty(url))
					ShellExecute.Open(url);
			}
			catch { }
		}
		#endregion
		private static void OnLogInfo(string message)
		{
			// Keeps at most 1024 entries: when the list is full the oldest is dropped before
			// adding, so its capacity never grows.
			if (_infos.Count == _infos.Capacity)
				_infos.RemoveAt(0);
			_infos.Add(System.DateTime.Now.ToString() + ":" + message);
		}
		public static void Deactivate2()
		{
			using (Log log = new Log("Deactivate2"))
			{
				if (!Context.ConsoleMode)
					System.Windows.Forms.Application.DoEvents();
				// Deactivate shows its own errors, and the log is written whether it succeeded or
				// not.
				Deactivate();
				try
				{
					// Logs go under the roaming AppData folder for this product; any failure
					// creating or writing the file is ignored.
					string location = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData),
								"Zaltenor, LLC\\" + System.Windows.Forms.Application.ProductName +
								"\\Logs");
					if (!System.IO.Directory.Exists(location))
						System.IO.Directory.CreateDirectory(location);
					using (System.IO.FileStream fs = System.IO.File.Open(System.IO.Path.Combine(location, "Release.log"), System.IO.FileMode.Append, System.IO.FileAccess.Write))
					{
						using (System.IO.StreamWriter sw = new System.IO.StreamWriter(fs, System.Text.Encoding.UTF8))
						{
							foreach (string str in _infos)
								sw.WriteLine(str);
						}
					}
				}
				catch
				{
				}
			}
		}
		#region ---Activation

		/// <summary>
		/// Activate method. Called on Load Dialog Button activation.
		/// </summary>
		/// <returns>True if activation is Ok.</returns>
		static public bool Activate()
		{
			var regForm = new RegistrationForm() {Icon = Resources.MessageViewer};
			regForm.ShowDialog();
			// The license check runs however the dialog was closed, and this overload always
			// returns true.
			new ActionCheckLicense().Run();
			return true;
		}

		/// <summary>
		/// Activate method.
		/// </summary>
		/// <param name="key">Key</param>
		/// <returns>True if activation is Ok.</returns>
		static public bool Activate(string key)
		{
			_ConstPolish();
			var lic_ok = false;
			var lic_msg = "";
			var pc_id = true;
			try
			{
				// The current validator is tried first, then the old one. When pc_id comes back
				// false, the key goes to PC-key activation with an empty PC key and skips the step
				// below.
				if (_qlm.Validator.ValidateLicense(key, string.Empty, ref pc_id))
				{
					lic_msg = _qlm.Validator.Message;
					lic_ok = true;
					if (!pc_id)
						return Activate(key, string.Empty);
				}
				else
				{
					if (_qlm.ValidatorOld.ValidateLicense(key, string.Empty, ref pc_id))
					{
						lic_ok = true;
						if (!pc_id)
							return Activate(key, string.Empty);
					}
					lic_msg = _qlm.ValidatorOld.Message;
				}
			}
			catch
			{
			}

			bool res = false;
			try
			{
				if (lic_ok)
					res = _qlm.Activate(key);
				else
					NotifyBox.ShowError("Cannot validate a license. " + lic_msg);
			}
			catch (EnvironmentException ee)
			{
				ee.Show();
			}
			// The success note is skipped when activation leaves the license Expired.
			if (res && LicType.Expired != _qlm.License())
				NotifyBox.ShowInfo(Localizer.Action_Registration_Success);
			return res;
		}

		/// <summary>
		/// Updates old license if needed.
		/// </summary>
		/// <returns></returns>
		static public bool UpdateOldLicense()
		{
			// Needs a protector created earlier by another member, because this does not call
			// _ConstPolish.
			return _qlm.UpdateOldLicense();
		}

		/// <summary>
		/// Activate method with PC Key.
		/// All steps in User-Server-based activation process are a separate one from another. We decided to use an intermediate method to avoid suggestion to bother user.
		/// </summary>
		/// <param name="key"></param>
		/// <param name="pckey"></param>
		/// <returns></returns>
		static public bool Activate(string key, string pckey)
		{
			_ConstPolish();
			bool res = false;
			try
			{
				// An EnvironmentException is shown to the user and the result stays false; other
				// exceptions propagate.
				res = _qlm.Activate(key, pckey);
			}
			catch (EnvironmentException ee)
			{
				ee.Show();
			}
			if (res && LicType.Expired != License)
				NotifyBox.ShowInfo(Localizer.Action_Registration_Success);
			return res;
		}

		static public bool ReleaseFloatingLicense()
		{
			bool ret = false;
			try
			{
				_ConstPolish();
				_qlm.ReleaseFloatingLicense();
				// True only when the release finished without an EnvironmentException.
				ret = true;
			}
			catch (EnvironmentException ee)
			{
				ee.Show();
			}
			return ret;
		}
		/// <summary>
		/// LicManager must not use static constructor as master aplication wants to manipulate project file.
		/// </summary>
		static void _ConstPolish()
		{
			if (_qlm == null)
				_Polish();
		}


		/// <summary>
		/// Creates and initializes the license protector.
		/// </summary>
		private static void _Polish()
		{
			// _qlm stays set whatever Init returns, so later calls never initialize again.
			_qlm = new QLM5LicProtector();
			_qlm.Init();
		}


		private static QLM5LicProtector _qlm = null;
		private static List<string> _infos = new List<string>(1024);
	}
	#endregion
}

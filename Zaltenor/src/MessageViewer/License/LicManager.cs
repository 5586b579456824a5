/*
 * Exposes licensing as static members that forward to one shared QLM5LicProtector, which
 * _ConstPolish builds and initialises lazily on first use. Key-based activation calls the
 * protector and shows any QlmException to the user. If activation succeeds and the resulting
 * license is not Expired, it confirms with a message box. The parameterless Activate runs the
 * registration dialog and then a license check. Deactivate2 deactivates inside a Log scope, then
 * appends the buffered _infos messages to a log file under the user's application data folder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Forms;

using MessageViewer;
using MessageViewer.Helpers;
using MessageViewer.GUI;
using Zaltenor.MV.Actions;
using Zaltenor.MV.Settings;

using Zaltenor.MV;
using DevExpress.XtraEditors;
namespace MessageViewer.License {

  using System;

  public static class LicManager {
    /// <summary>
    /// Shared protector, null until _ConstPolish creates and initialises it.
    /// </summary>
    private static QLM5LicProtector _qlm = null;

    /// <summary>
    /// Messages added by OnLogInfo and written out by Deactivate2; it starts with room for 1024
    /// entries.
    /// </summary>
    private static List<String> _infos = new List<string>(1024);

    public static LicType License {
      get {
        _ConstPolish();

        LicType type = _qlm.License();

        return type;
      }
    }

    /// <summary>
    /// Disposes the shared protector; any exception thrown during disposal is ignored.
    /// </summary>
    public static void Cleanup()
    {
      try
      {
        _qlm.Dispose();
      }
      catch (Exception)
      {
      }
    }
    public static int DaysLeft {
      get {
      _ConstPolish();
        return _qlm.DaysLeft();
      }
    }

    public static bool ManualActivation {
      get {
        return _qlm.ManualActivation;
      }
      set {
        _qlm.ManualActivation = value;
      }
    }

    public static string PcKey {
      get {
        _ConstPolish();
        return _qlm.PcKey();
      }
    }

    public static string PcId {
      get {
        _ConstPolish();
        return _qlm.PcId();
      }
    }

    public static string SerialKey {
      get {
        _ConstPolish();
        return _qlm.SerialKey();
      }
    }

    public static void Deactivate() {
      try {
        _ConstPolish();
        _qlm.Deactivate();
      }
      catch (QlmException e)
      {
        e.Show();
      }
    }

    public static void OpenBuyNowURL() {
      try {
        string url = "http://www.vendor.example/buy.asp?mvlic=express";

        if (!string.IsNullOrEmpty(url)) {
          Process.Start(url);
        }
      } catch {
      }
    }

    private static void OnLogInfo(string message) {
      _infos.Add(message);

      if (_infos.Count == _infos.Capacity) {
        _infos.RemoveAt(0);
      }

      _infos.Add(DateTime.Now + " - " + message);
    }

    /// <summary>
    /// Deactivates, then appends the buffered entries to qlm-log.txt under
    /// AppData\Zaltenor\&lt;product&gt;\Logs. File errors are ignored.
    /// </summary>
    public static void Deactivate2() {
      using (new Log("Deactivate2")) {
        Application.DoEvents();

        // Deactivate shows protector errors itself, so only folder and file errors reach the catch
        // below.
        Deactivate();

        try {
          string pf = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
          string pl = Path.Combine(pf, "Zaltenor\\" + Application.ProductName + "\\Logs");

          if (!Directory.Exists(pl)) {
            Directory.CreateDirectory(pl);
          }

          string pt = Path.Combine(pl, "qlm-log.txt");

          using (FileStream fs = File.Open(pt, FileMode.Append, FileAccess.Write)) {
            using (StreamWriter sw = new StreamWriter(fs, System.Text.Encoding.UTF8)) {
              foreach (string i in _infos) {
                sw.WriteLine(i);
              }
            }
          }
        } catch {
        }

      }
    }

		/// <summary>
		/// Shows the registration dialog modally, then runs a license check. It returns true once
		/// both have run, whatever happened in the dialog.
		/// </summary>
		public static bool Activate()
		{
			bool eu = false;
			RegistrationForm lc = new RegistrationForm();
      lc.Icon = global::MessageViewer.Properties.Resources.MessageViewer;
      lc.ShowDialog();
			ActionCheckLicense tf = new ActionCheckLicense();
			tf.Run();
			eu = true;
			return eu;
		}

    public static bool Activate(string key) {
      _ConstPolish();

      bool validKey = true;

      try {
        // When the validator call returns true but leaves validKey false, activation is handed to
        // the two-key overload with an empty computer key. Any exception here falls through to the
        // single-key path below.
        if ((_qlm.Validator.ValidateKey(key, string.Empty, ref validKey)) && (!validKey)) {
          return Activate(key, string.Empty);
        }
      } catch {
      }

      bool result = false;

      try {
        result = _qlm.Activate(key);
      }
      catch (QlmException qe) {
        qe.Show();
      }
      
      // The confirmation appears only when activation succeeded and the resulting license is not
      // Expired.
      bool showDialog = result && (LicType.Expired != _qlm.License());
      if (showDialog) {
        DevExpress.XtraEditors.XtraMessageBox.Show(Localizer.Action_Registration_Success);
      }

      return result;
    }

    /// <summary>
    /// Activates with both a serial key and a computer key. Error display and the success message
    /// work as in the single-key overload.
    /// </summary>
    public static bool Activate(string key, string pckey) {
      _ConstPolish();

      bool result = false;

      try {
        result = _qlm.Activate(key, pckey);
      }
      catch (QlmException qe) {
        qe.Show();
      }

      bool showDialog = result && (LicType.Expired != License);
      if (showDialog) {
        DevExpress.XtraEditors.XtraMessageBox.Show(Localizer.Action_Registration_Success);
      }

      return result;
    }

    /// <summary>
    /// Creates the protector only on the first call; later calls reuse the same instance.
    /// </summary>
    private static void _ConstPolish() {
			if( _qlm == null )
			{
				_Polish();
			}
    }

    private static void _Polish() {
      // Init runs right after construction, so forwarding calls reach an initialised protector.
      _qlm = new QLM5LicProtector();
      _qlm.Init();
    }
  }
}

using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Zaltenor.Toys
{
	/// <summary>
	/// Process-wide state of the application: console or window mode, the main form, the UI thread.
	/// </summary>
	public static class Context
	{
		private static Thread _uiThread;

		/// <summary>No window is shown: NotifyBox writes to the console and Yield does nothing.</summary>
		public static bool ConsoleMode { get; set; }

		public static Form MainForm { get; set; }

		/// <summary>True inside a forms designer.</summary>
		public static bool DesignMode
		{
			get { return LicenseManager.UsageMode == LicenseUsageMode.Designtime; }
		}

		/// <summary>Takes the calling thread as the UI thread.</summary>
		public static void Init()
		{
			_uiThread = Thread.CurrentThread;
		}

		/// <summary>
		/// Lets the UI handle pending messages (repaint, a Cancel click) during a long job on the UI
		/// thread. Does nothing in console mode or on other threads.
		/// </summary>
		public static void Yield()
		{
			if (!ConsoleMode && Thread.CurrentThread == _uiThread)
				Application.DoEvents();
		}

		/// <summary>
		/// The value `name` under Software\&lt;company&gt;\&lt;product&gt;, from the current user first,
		/// then from the machine; null when neither has it.
		/// </summary>
		public static string ExtractValueFromRegistry(string name)
		{
			string path = @"Software\" + Application.CompanyName + @"\" + Application.ProductName;
			foreach (RegistryKey root in new[] { Registry.CurrentUser, Registry.LocalMachine })
			{
				using (RegistryKey key = root.OpenSubKey(path))
				{
					object value = key == null ? null : key.GetValue(name);
					if (value != null)
						return value.ToString();
				}
			}
			return null;
		}

		/// <summary>Frees objects no longer referenced now (file and COM handles held by finalizers).</summary>
		public static void ReleaseAllReferences()
		{
			GC.Collect();
			GC.WaitForPendingFinalizers();
			GC.Collect();
		}
	}
}

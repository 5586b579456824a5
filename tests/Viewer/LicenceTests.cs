using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;
using Zaltenor.MessageViewer.GUI;
using Zaltenor.MessageViewer.License;
using Zaltenor.MV;
using Zaltenor.MV.Actions;
using Zaltenor.MV.License;
using Zaltenor.Toys;

namespace Zaltenor.Tests.Viewer
{
	/// <summary>The licence check against the licence-server stand-in, which refuses everything.</summary>
	public class LicenceTests
	{
		/// <summary>The viewer's AssemblyCompany and AssemblyProduct, under which it keeps its keys.</summary>
		private const string Company = "Zaltenor", Product = "Zaltenor Mail Viewer";

		public LicenceTests()
		{
			Context.ConsoleMode = true;
		}

		[Fact]
		public void CheckLicense_Refused_LeavesTheFreeVersion()
		{
			var check = new ActionCheckLicense();
			check.Run();

			Assert.Equal(LicType.Expired, LicManager.License);
			Assert.Equal(string.Format(Zaltenor.LP.Localizer.LP_Form_Evaluation_Message2_1, Product), check.Progress.Text);

			// The free version exports the first 50 mails only.
			var items = Enumerable.Range(0, 120).ToList();
			Restrictions.LimitItemsCheck(ref items);
			Assert.Equal(Enumerable.Range(0, 50), items);
		}

		[Fact]
		public void Activation_AnyKey_IsRefusedAndStoresNothing()
		{
			Assert.False(LicManager.Activate("ABCD-EFGH-IJKL-1234"));
			Assert.False(LicManager.Activate("ABCD-EFGH-IJKL-1234", "PC12-3456"));

			Assert.NotEqual(LicType.Permanent, LicManager.License);
			Assert.Equal(string.Empty, LicManager.SerialKey);
			Assert.Equal(string.Empty, LicManager.PcKey);
			using (RegistryKey key = Registry.CurrentUser.OpenSubKey("Software\\" + Path.Combine(Company, Product)))
				Assert.Null(key?.GetValue("LicenseKey"));
		}

		[Fact]
		public void ProxyDialog_MasksThePassword_AndKeepsWhatWasTypedWhenActivatedAgain()
		{
			new FakeViewer().Install();
			Zaltenor.MV.AppContext.Settings.ActivationProxyHost = "proxy.example.com";
			MethodInfo activate = typeof(Form).GetMethod("OnActivated", BindingFlags.NonPublic | BindingFlags.Instance);
			using (var dialog = new SetupProxyDialog())
			{
				activate.Invoke(dialog, new object[] { EventArgs.Empty });
				Assert.Equal("proxy.example.com", dialog.textEditProxyServer.Text);
				dialog.textEditProxyServer.Text = "other.example.com";

				// The user comes back to the dialog from another window.
				activate.Invoke(dialog, new object[] { EventArgs.Empty });

				Assert.Equal("other.example.com", dialog.textEditProxyServer.Text);
				Assert.NotEqual('\0', dialog.textEditProxyPassword.PasswordChar);
			}
		}
	}

	/// <summary>The updater stand-in next to the program gets the arguments Updater builds.</summary>
	public class UpdaterTests : TestFolder
	{
		[Fact]
		public void Updater_StartsTheUpdaterWithItsArguments()
		{
			string log = File("updater.log");
			Environment.SetEnvironmentVariable("ZALTENOR_UPDATER_LOG", log);
			Assert.Equal(System.IO.Path.Combine(Folders.ApplicationFolder, "updater.exe"), Zaltenor.MV.Updater.UpdateLauncher);
			Form previous = Context.MainForm;
			using (var form = new Form())
			try
			{
				Context.MainForm = form;
				var expected = new[] { "/checknow", "/configure " + form.Handle, "/silent" };

				// One updater at a time: on Mono two appending processes can write over each other's line.
				string[] lines = new string[0];
				foreach (System.Action start in new System.Action[] { Zaltenor.MV.Updater.CheckNow, Zaltenor.MV.Updater.Run, Zaltenor.MV.Updater.Configure })
				{
					int count = lines.Length + 1;
					start();
					for (int i = 0; i < 300 && lines.Length < count; i++, Thread.Sleep(100))
					{
						// Complete lines only: an updater may still be writing its own.
						string text = System.IO.File.Exists(log) ? System.IO.File.ReadAllText(log) : "";
						lines = text.Substring(0, text.LastIndexOf('\n') + 1).Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
					}
				}
				Assert.Equal(expected, lines.OrderBy(l => l, StringComparer.Ordinal));
			}
			finally
			{
				Context.MainForm = previous;
			}
		}
	}
}

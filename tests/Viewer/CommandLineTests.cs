/*
 * Drives the viewer's command line in two ways. One starts Zaltenor.exe as a mono child process
 * through _Run, with HOME and XDG_CONFIG_HOME pointing into the test folder. The other runs
 * CommandLineProcessor and PrintingManager in this process. The tests check exit codes, printed
 * text, exported files, the print log, the records built for printing, the saved settings and the
 * registry associations, which are restored afterwards.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MimeKit;
using Microsoft.Win32;
using Xunit;
using Zaltenor.Mail;
using Zaltenor.MailDex.Lib.Util;
using Zaltenor.MV.Detail;
using Zaltenor.Toys.FileAssociation;

namespace Zaltenor.Tests.Viewer
{
	/// <summary>
	/// The viewer's start and command line. Zaltenor.exe runs as its own process (the command line
	/// ends with AppContext.Done, which clears the process's temp folder), with a new data folder.
	/// </summary>
	public class CommandLineTests : ViewerFolder
	{
		/// <summary>
		/// The viewer's executable is expected next to the test assembly.
		/// </summary>
		private static readonly string Exe = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Zaltenor.exe");

		/// <summary>
		/// Plain-text mail whose body is "Body of " plus the subject, for example "Body of Mail A".
		/// </summary>
		private string _Text(string name, string subject)
		{
			return WriteEml(name, subject, "Body of " + subject, new DateTime(2024, 3, 5, 10, 30, 0));
		}

		/// <summary>Runs Zaltenor.exe; returns its exit code, with everything it printed in output.</summary>
		private int _Run(out string output, params string[] args)
		{
			// Each argument is quoted, so a path with spaces stays one argument.
			var info = new ProcessStartInfo("mono", "\"" + Exe + "\" " + string.Join(" ", args.Select(a => "\"" + a + "\"")))
			{
				UseShellExecute = false,
				RedirectStandardOutput = true,
				RedirectStandardError = true,
			};
			// Redirecting HOME and XDG_CONFIG_HOME keeps the child process's settings inside the
			// test folder.
			info.EnvironmentVariables["HOME"] = File("home");
			info.EnvironmentVariables["XDG_CONFIG_HOME"] = File("home/.config");
			using (Process process = Process.Start(info))
			{
				string error = process.StandardError.ReadToEndAsync().Result;
				// Output is the whole of stdout followed by the whole of stderr.
				output = process.StandardOutput.ReadToEnd() + error;
				process.WaitForExit();
				return process.ExitCode;
			}
		}

		[Fact]
		public void Help_PrintsHeaderAndUsage()
		{
			string output;
			Assert.Equal(0, _Run(out output, "-h"));
			Assert.Contains(", version ", output);
			// The usage text is compared with CRLF turned into LF on both sides, and it is
			// trimmed.
			Assert.Contains(Zaltenor.MV.Properties.Resources.ConsoleUsage.Replace("\r\n", "\n").Trim(), output.Replace("\r\n", "\n"));
		}

		[Fact]
		public void Export_TwoFiles_WritesOneFileEach()
		{
			string a = _Text("in/a.eml", "Mail A"), b = _Text("in/b.eml", "Mail B");
			Directory.CreateDirectory(File("out"));
			string output;
			// "-e txt" exports each input mail to its own .txt file in the "-o" folder.
			Assert.Equal(0, _Run(out output, "-e", "txt", a, b, "-o", File("out")));
			string[] files = Directory.GetFiles(File("out"), "*.txt");
			Assert.Equal(2, files.Length);
			Assert.Contains(files, f => System.IO.File.ReadAllText(f).Contains("Body of Mail A"));
			Assert.Contains(files, f => System.IO.File.ReadAllText(f).Contains("Body of Mail B"));

			// An export whose output folder cannot be made says so.
			System.IO.File.WriteAllText(File("bad.xml"), "<ExportProfiles><Profile Name=\"one\" Method=\"Pdf\" AllInOne=\"True\" Store=\"Folder\">" +
				"<Store RootFolder=\"" + a + "/sub\" SingleFileName=\"Export.pdf\" /></Profile></ExportProfiles>");
			_Run(out output, "-e", "one", a, "-x", File("bad.xml"));
			Assert.Contains("[Error]", output);
		}

		[Fact]
		public void CommandFile_QuotedPathWithSpace_IsOneArgument()
		{
			string a = _Text("in dir/a b.eml", "Mail A");
			Directory.CreateDirectory(File("out"));
			// The command file holds the arguments, and the quotes keep "in dir/a b.eml" as one
			// argument.
			System.IO.File.WriteAllText(File("cmd.txt"), "-e txt \"" + a + "\" -o \"" + File("out") + "\"");
			string output;
			Assert.Equal(0, _Run(out output, "-c", File("cmd.txt")));
			Assert.Single(Directory.GetFiles(File("out"), "*.txt"));
		}

		private string _Html(string name, string subject)
		{
			// A mail with only an HTML body, so the printer takes its HTML path.
			var mime = new MimeMessage { Subject = subject, Body = new TextPart("html") { Text = "<html><body><p>Rich <b>body</b></p></body></html>" } };
			mime.From.Add(new MailboxAddress("Ann", "ann@example.com"));
			mime.WriteTo(File(name));
			return File(name);
		}

		[Fact]
		public void Print_TwoFilesSortedBySubjectDescending_RecordsInThatOrder()
		{
			string html = _Html("a.eml", "Html mail"), text = _Text("b.eml", "Text mail");
			string output;
			// Sorting by subject descending puts "Text mail" before "Html mail"; "-l" writes the
			// log that is read below.
			Assert.Equal(0, _Run(out output, "-p", html, text, "-sb", "subject", "-so", "des", "-l", File("print.log")));
			Assert.Contains("Printing messages...", output);
			// The log names the body each mail's records were made from: "Text mail" comes first.
			string[] bodies = System.IO.File.ReadAllLines(File("print.log")).Where(l => l.Contains("PrintingManager.AddMail(): Prepare ") && l.EndsWith(" body")).ToArray();
			Assert.Equal(2, bodies.Length);
			Assert.EndsWith("Prepare text body", bodies[0]);
			Assert.EndsWith("Prepare html body", bodies[1]);
			// Without a printer the code's own warning is given.
			if (PrinterSettings.InstalledPrinters.Count == 0)
				Assert.Contains(Zaltenor.MV.Localizer.Action_PrintMail_DefaultPrinterIsAbsent, output);
		}

		[Fact]
		public void PrintRecords_HtmlAndPlainTextMail_HeaderAndBodyEach()
		{
			Zaltenor.MV.AppContext.InitSettings();
			string html = _Html("h.eml", "Html mail"), text = _Text("t.eml", "Text mail");

			// Runs in this process, so settings are initialised here first.
			var manager = new PrintingManager("yyyy-MM-dd HH:mm", true);
			manager.Begin();
			foreach (string path in new[] { html, text })
			{
				var folder = MailReaderManager.Instance.GetFolder(path, "/");
				using (IMailItem mail = new MailItem(new MailHeader(MailReaderManager.Instance.ReadMessages(path, folder, false, true).Single(), path)))
					manager.AddMail(mail);
			}

			// DataSource holds one Record per printed block, each as RTF; _RtfText turns it into
			// plain text.
			string[] records = ((IList)manager.DataSource).Cast<Zaltenor.MV.Detail.Record>().Select(r => _RtfText(r.Data)).ToArray();
			// Each mail gives a header record and then a body record, in the order the mails were
			// added.
			Assert.Equal(4, records.Length);
			Assert.Contains("Html mail", records[0]);
			Assert.Contains("Rich body", records[1]);
			Assert.Contains("Text mail", records[2]);
			Assert.Contains("Body of Text mail", records[3]);
		}

		[Fact]
		public void PrintPages_AfterADateEditWasShown_StillWrapALongParagraph()
		{
			Zaltenor.MV.AppContext.InitSettings();
			// The Search dialog's DateEdit: Mono's DateTimePicker changes shared string formats as it paints.
			using (var form = new Form())
			{
				form.Controls.Add(new DevExpress.XtraEditors.DateEdit());
				form.Show();
				form.Refresh();
				Application.DoEvents();
			}
			// One paragraph of 65 words has to wrap inside the page width, so the whole mail
			// renders as exactly one page.
			string path = WriteEml("long.eml", "Long line", string.Join(" ", Enumerable.Range(1, 65).Select(i => "word" + i)), new DateTime(2024, 3, 5, 10, 30, 0));

			var manager = new PrintingManager("yyyy-MM-dd HH:mm", true);
			manager.Begin();
			var folder = MailReaderManager.Instance.GetFolder(path, "/");
			using (IMailItem mail = new MailItem(new MailHeader(MailReaderManager.Instance.ReadMessages(path, folder, false, true).Single(), path)))
				manager.AddMail(mail);
			manager.End();

			// RenderPages is a non-public XtraReport method that is invoked on the manager itself,
			// which is the report being printed.
			var pages = (System.Collections.Generic.List<System.Drawing.Bitmap>)typeof(DevExpress.XtraReports.UI.XtraReport)
				.GetMethod("RenderPages", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(manager, null);
			Assert.Single(pages);
		}

		[Fact]
		public void RemoveLanguage_ClearsTheLanguageSetting()
		{
			Zaltenor.MV.AppContext.InitSettings();
			Zaltenor.MV.AppContext.Settings.Language = "German";
			// The run ends with AppContext.Done, which saves the settings.
			new CommandLineProcessor().Run(new[] { "--removelang" });
			// A new Settings instance reads what was saved, so this checks the stored value and
			// not the in-memory one.
			Assert.Equal("", new Zaltenor.MV.Properties.Settings().Language);
		}

		[Fact]
		public void Associate_FourTypes_AreAssociated_UnknownTypeExitsWithMinusOne()
		{
			string progId = Zaltenor.MV.Properties.Resources.FileAssoc_ProgId;
			string[] exts = { Zaltenor.MV.Properties.Resources.FileAssoc_ExtMSG, Zaltenor.MV.Properties.Resources.FileAssoc_ExtEML,
				Zaltenor.MV.Properties.Resources.FileAssoc_ExtPST, Zaltenor.MV.Properties.Resources.FileAssoc_ExtOST };
			// The run writes the current user's associations: the keys it touches are put back afterwards.
			string[] keys = exts.Concat(new[] { progId + @"\shell\open\command" }).Select(k => @"Software\Classes\" + k).ToArray();
			// Keeps each key's default value, or null where the key was missing, so the finally
			// block can restore or delete it.
			object[] before = keys.Select(k => { using (RegistryKey key = Registry.CurrentUser.OpenSubKey(k)) return key?.GetValue(""); }).ToArray();
			try
			{
				new CommandLineProcessor().Run(new[] { "-a", "msg", "eml", "pst", "ost" });
				var am = new AssociationManager();
				Assert.All(exts, ext => Assert.True(am.IsAssociated(progId, ext), ext));
			}
			finally
			{
				for (int i = 0; i < keys.Length; i++)
					if (before[i] == null)
						Registry.CurrentUser.DeleteSubKeyTree(keys[i], false);
					else
						using (RegistryKey key = Registry.CurrentUser.CreateSubKey(keys[i]))
							key.SetValue("", before[i]);
				// The last key is the ProgId's open command; if it was missing before, the whole
				// ProgId tree the run created is removed.
				if (before.Last() == null)
					Registry.CurrentUser.DeleteSubKeyTree(@"Software\Classes\" + progId, false);
			}

			string output;
			// The exit status arrives as 255, and casting to sbyte gives back -1.
			Assert.Equal(-1, (sbyte)_Run(out output, "-a", "msg", "xyz"));
			Assert.Contains("Unsupported format ext", output);
		}

		[Fact]
		public void GuiFlags_CommaList_IsParsedIntoItsFlags()
		{
			var command = new CommandLineProcessor();
			// The parser fills the processor's properties: "-g" splits its comma list into flags,
			// and the remaining values go to CommValueList.
			Assert.True(new CommandLine.CommandLineParser().ParseArguments(new[] { "-g", "MLP,TBR", "a.eml" }, command));
			Assert.Equal(new[] { "MLP", "TBR" }, command.CommGuiVisible);
			Assert.Equal(new[] { "a.eml" }, command.CommValueList);
		}

		/// <summary>
		/// RichTextBox parses the RTF and gives its plain text.
		/// </summary>
		private static string _RtfText(string rtf)
		{
			using (var box = new RichTextBox { Rtf = rtf })
				return box.Text;
		}
	}
}

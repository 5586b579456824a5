/*
 * Builds mails as MIME files, reads them back through MailReaderManager into mail items, and
 * exports them with ExportManager using the profiles file the viewer ships. The tests then check
 * which files appear under the out folder, what they hold, and which progress lines were reported.
 * _Add writes and reads one mail. _Export loads a profile, applies name and value settings, runs
 * the export and gathers each report as "step/total text". _OutFiles and _Content turn the results
 * into strings for the assertions. Tests that need other mails clear _mails first, because the
 * constructor always adds a.eml and b.eml.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using MimeKit;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using Xunit;
using Zaltenor.Export;
using Zaltenor.Mail;
using Zaltenor.MailDex.Lib.Util;
using Zaltenor.Toys;

namespace Zaltenor.Tests.Export
{
	/// <summary>Exports through ExportManager with the profiles the viewer ships.</summary>
	public class ExportTests : TestFolder
	{
		/// <summary>
		/// The mails each export is given, in order; a comes before b unless a test replaces the
		/// list.
		/// </summary>
		private readonly List<IMailItem> _mails = new List<IMailItem>();

		public ExportTests()
		{
			// The shipped profiles file, found from the test's folder upwards.
			string dir = AppDomain.CurrentDomain.BaseDirectory;
			// A tree without the file ends the walk at the root, where GetDirectoryName gives null
			// and Path.Combine throws.
			while (!System.IO.File.Exists(System.IO.Path.Combine(dir, "Zaltenor/src/Zaltenor/MV/Data/ExportProfiles.xml")))
				dir = System.IO.Path.GetDirectoryName(dir);
			ExportManager.ConfigPath = System.IO.Path.Combine(dir, "Zaltenor/src/Zaltenor/MV/Data/ExportProfiles.xml");

			// a.eml: HTML body and one text attachment; b.eml: plain text.
			var builder = new BodyBuilder { HtmlBody = "<html><body><p>Body of mail A</p></body></html>" };
			// Mail A's one attachment is what the attachment-policy tests find as notes.txt.
			builder.Attachments.Add("notes.txt", System.Text.Encoding.ASCII.GetBytes("Attached notes"));
			_Add("a.eml", "Mail A", builder.ToMessageBody());
			_Add("b.eml", "Mail B", new TextPart("plain") { Text = "Body of mail B" });
		}

		/// <summary>
		/// Each mail is written to disk and read back as the reader would, so the item refers to
		/// that file. Single throws unless the file yields exactly one message. Deleting or
		/// replacing the file later makes that mail fail at export time.
		/// </summary>
		private void _Add(string name, string subject, MimeEntity body)
		{
			var mime = new MimeMessage { Subject = subject, Date = new DateTimeOffset(2024, 3, 5, 10, 30, 0, TimeSpan.Zero), Body = body };
			mime.From.Add(new MailboxAddress("Ann", "ann@example.com"));
			mime.To.Add(new MailboxAddress("Bob", "bob@example.com"));
			string path = File(name);
			mime.WriteTo(path);
			var folder = MailReaderManager.Instance.GetFolder(path, "/");
			_mails.Add(new MailItem(new MailHeader(MailReaderManager.Instance.ReadMessages(path, folder, false, true).Single(), path)));
		}

		private List<string> _Export(string profileName, params string[] settings)
		{
			ExportProfile profile = ExportManager.GetProfile(profileName);
			// Settings come as name, value pairs, so i steps by two: ("Attachments",
			// "InSubFolder", "Zip", "True") sets two properties. An odd count would index past the
			// end.
			for (int i = 0; i < settings.Length; i += 2)
				profile.SetProperty(settings[i], settings[i + 1]);
			var manager = new ExportManager("yyyy-MM-dd HH:mm", 60, 2) { OutputDir = File("out") };
			var lines = new List<string>();
			// A report with Step 2, Total 2 and text "Export finished: ..." becomes "2/2 Export
			// finished: ...".
			manager.ExportProgress += (s, e) => lines.Add(e.Status.Step + "/" + e.Status.Total + " " + e.Status.Text);
			manager.DoExport(_mails, profile);
			return lines;
		}

		private string Out(string name)
		{
			return System.IO.Path.Combine(File("out"), name);
		}

		/// <summary>The files written, relative to the output folder, sorted and joined by '|'.</summary>
		private string _OutFiles()
		{
			// Paths keep their subfolders, such as "a.attachments/notes.txt", with the out folder
			// and its separator cut off. Ordinal order makes the joined string comparable across
			// runs.
			return string.Join("|", Directory.GetFiles(File("out"), "*", SearchOption.AllDirectories)
				.Select(f => f.Substring(File("out").Length + 1)).OrderBy(f => f, StringComparer.Ordinal));
		}

		/// <summary>What a file holds, as text: the mails of MIME files, the title of a PDF, the entries of a ZIP.</summary>
		private static string _Content(string path)
		{
			// Each case reduces a format to text an assertion can search. For a ZIP, every entry
			// is parsed as a MIME message.
			switch (System.IO.Path.GetExtension(path))
			{
				case ".eml":
				case ".mht":
					var mime = MimeMessage.Load(path);
					return mime.Subject + " " + mime.HtmlBody + " " + mime.TextBody;
				case ".mbox":
					var parser = new MimeParser(System.IO.File.OpenRead(path), MimeFormat.Mbox);
					var text = "";
					// The parser yields one message at a time until the stream ends, one output
					// line each.
					while (!parser.IsEndOfStream)
					{
						var m = parser.ParseMessage();
						text += m.Subject + " " + m.TextBody + " " + m.HtmlBody + "\n";
					}
					return text;
				case ".pdf":
					// Import mode is enough to read the title and page count.
					using (PdfDocument doc = PdfReader.Open(path, PdfDocumentOpenMode.Import))
						return doc.Info.Title + " pages:" + doc.PageCount;
				case ".zip":
					using (ZipArchive zip = ZipFile.OpenRead(path))
						return string.Join(" ", zip.Entries.OrderBy(e => e.FullName).Select(e => e.FullName + " " + MimeMessage.Load(e.Open()).Subject));
				default:
					return System.IO.File.ReadAllText(path);
			}
		}

		/// <summary>
		/// In one-file-per-mail profiles each output is named after its source file plus the
		/// profile's extension. For pdf only the page count is checked.
		/// </summary>
		[Theory]
		[InlineData("txt", ".txt", "Body of mail")]
		[InlineData("html", ".html", "Body of mail")]
		[InlineData("mht", ".mht", "Body of mail")]
		[InlineData("pdf", ".pdf", "pages:1")]
		[InlineData("csv", ".csv", "Body of mail")]
		[InlineData("eml", ".eml", "Body of mail")]
		public void FilePerMail_HoldsSubjectAndBody(string profile, string ext, string body)
		{
			List<string> progress = _Export(profile);

			Assert.Equal("a" + ext + "|b" + ext, _OutFiles());
			Assert.Contains("Mail A", _Content(Out("a" + ext)));
			Assert.Contains(body, _Content(Out("b" + ext)));
			// The last report counts the mails that succeeded out of all given.
			Assert.Equal("2/2 Export finished: 2 of 2 mails exported", progress.Last());
		}

		/// <summary>
		/// A multipart/related page whose image part is found by its Content-Location URL. The html
		/// export rewrites the src to a local "mht1_dot.png" written beside it, while txt keeps
		/// only the text.
		/// </summary>
		[Theory]
		[InlineData("txt", "page.txt", "Web page body")]
		[InlineData("html", "page.html", "<img src=\"mht1_dot.png\">")]
		public void MhtSource_GivesItsPageWithItsImages(string profile, string file, string expected)
		{
			_mails.Clear();
			var related = new MultipartRelated();
			related.Root = new TextPart("html") { Text = "<html><body><p>Web page body</p><img src=\"http://example.com/dot.png\"></body></html>" };
			related.Add(new MimePart("image", "png") { Content = new MimeContent(new MemoryStream(new byte[] { 7, 8 })), ContentLocation = new Uri("http://example.com/dot.png") });
			_Add("page.mht", "Web page", related);

			_Export(profile);

			Assert.Contains(expected, System.IO.File.ReadAllText(Out(file)));
			// The image file exists exactly when the profile is html.
			Assert.Equal(profile == "html", System.IO.File.Exists(Out("mht1_dot.png")));
		}

		[Fact]
		public void Jpg_WritesAnImagePerMail()
		{
			_Export("jpg");

			foreach (string name in new[] { "a.jpeg", "b.jpeg" })
			{
				// The size bounds only show that each mail was rendered to a real picture, not an
				// empty one.
				using (var image = Image.FromFile(Out(name)))
					Assert.True(image.Width > 100 && image.Height > 20);
			}
		}

		/// <summary>
		/// Profiles that gather all mails into one file. The first text must not come after the
		/// second, so A is written before B. For pdf-single both texts are "pages:2", which makes
		/// the order check hold trivially.
		/// </summary>
		[Theory]
		[InlineData("mbox", "Export.mbox", "Mail A", "Mail B Body of mail B")]
		[InlineData("csv-single", "Export.csv", "\"Mail A\"", "\"Mail B\"")]
		[InlineData("zip", "Export.zip", "a.eml Mail A", "b.eml Mail B")]
		[InlineData("pdf-single", "Export.pdf", "pages:2", "pages:2")]
		public void OneFile_HoldsEveryMail(string profile, string file, string first, string second)
		{
			_Export(profile);

			Assert.Equal(file, _OutFiles());
			string content = _Content(Out(file));
			Assert.Contains(first, content);
			Assert.Contains(second, content);
			Assert.True(content.IndexOf(first) <= content.IndexOf(second));
		}

		[Fact]
		public void Mbox_KeepsEightBitBodyBytes_WithoutByteOrderMark()
		{
			_mails.Clear();
			var body = new TextPart("plain") { Text = "Sch\u00f6ne Gr\u00fc\u00dfe \u20ac 5 caf\u00e9." };
			body.ContentTransferEncoding = ContentEncoding.EightBit;
			_Add("u.eml", "Umlauts", body);

			_Export("mbox");

			byte[] bytes = System.IO.File.ReadAllBytes(Out("Export.mbox"));
			// An mbox starts with its "From " separator line, so no byte-order mark may come
			// before it.
			Assert.Equal((byte)'F', bytes[0]);
			byte[] expected = System.Text.Encoding.UTF8.GetBytes("Sch\u00f6ne Gr\u00fc\u00dfe \u20ac 5 caf\u00e9.");
			// Code page 28591 maps each byte to one char, so decoding both sides this way turns a
			// byte-sequence check into a substring search. It passes only if the body's UTF-8
			// bytes arrived unchanged.
			Assert.Contains(System.Text.Encoding.GetEncoding(28591).GetString(expected), System.Text.Encoding.GetEncoding(28591).GetString(bytes));
		}

		/// <summary>
		/// InSameFolder puts notes.txt beside the exports and InSubFolder into "a.attachments".
		/// With Zip each export is wrapped into "&lt;name&gt;.zip". The PDF policies add no files.
		/// </summary>
		[Theory]
		[InlineData("txt", "InSameFolder", "False", "a.txt|b.txt|notes.txt")]
		[InlineData("txt", "InSubFolder", "False", "a.attachments/notes.txt|a.txt|b.txt")]
		[InlineData("txt", "InSubFolder", "True", "a.txt.zip|b.txt.zip")]
		[InlineData("pdf", "Embed", "False", "a.pdf|b.pdf")]
		[InlineData("pdf", "ConvertInclude", "False", "a.pdf|b.pdf")]
		[InlineData("pdf-single", "Embed", "False", "Export.pdf")]
		public void Attachments_FollowThePolicy(string profile, string policy, string zip, string files)
		{
			_Export(profile, "Attachments", policy, "Zip", zip);

			Assert.Equal(files, _OutFiles());
			string first = Out(files.Split('|')[0]);
			if (zip == "True")
			{
				using (ZipArchive archive = ZipFile.OpenRead(first))
					Assert.Equal(new[] { "a.attachments/notes.txt", "a.txt" }, archive.Entries.Select(e => e.FullName).OrderBy(n => n));
			}
			else if (policy == "Embed" || policy == "ConvertInclude")
			{
				string pdf = System.IO.File.ReadAllText(first, System.Text.Encoding.GetEncoding(28591));
				// Latin-1 keeps every byte as one char; /EmbeddedFiles appears only when the
				// attachment was embedded.
				Assert.Equal(policy == "Embed", pdf.Contains("/EmbeddedFiles"));
				// Converted, the attachment is a page of its own after the mail's.
				Assert.Contains("pages:" + (policy == "ConvertInclude" || profile == "pdf-single" ? 2 : 1), _Content(first));
			}
		}

		[Fact]
		public void ConvertedAttachment_ThatCannotBeRead_FailsItsMail()
		{
			_mails.Clear();
			var builder = new BodyBuilder { TextBody = "Body of mail C" };
			builder.Attachments.Add("broken.pdf", System.Text.Encoding.ASCII.GetBytes("not a PDF"));
			_Add("c.eml", "Mail C", builder.ToMessageBody());

			// With ConvertInclude the attachment must be turned into a page, and text that is not
			// a PDF cannot be.
			List<string> progress = _Export("pdf-single", "Attachments", "ConvertInclude");

			// "1/1" because Mail C is the only mail; the whole mail fails, not just its
			// attachment.
			Assert.StartsWith("1/1 Failed \"Mail C\": Unable to save the attachments", progress[0]);
		}

		/// <summary>
		/// The Increment modifier "01" numbers from 01 with two digits. A backslash in the template
		/// makes a subfolder, seen here as "2024/03/". A name produced twice gets " (1)" on one of
		/// the files.
		/// </summary>
		[Theory]
		[InlineData("Subject", "", "Mail A.txt|Mail B.txt")]
		[InlineData("Custom", "<Increment Modifier=\"01\">_<From Modifier=\"Email\">", "01_ann@example.com.txt|02_ann@example.com.txt")]
		[InlineData("Custom", "<Sent Modifier=\"YYYY\">\\<Sent Modifier=\"MM\">\\<Subject>", "2024/03/Mail A.txt|2024/03/Mail B.txt")]
		[InlineData("Custom", "same", "same (1).txt|same.txt")]
		public void Naming_BySubjectOrTemplate(string naming, string template, string files)
		{
			_Export("txt", "Method.FileNaming", naming, "Method.PickString", template);

			Assert.Equal(files, _OutFiles());
		}

		[Fact]
		public void FailedMail_IsReportedAndSkipped()
		{
			// With its file gone, Mail A cannot be read.
			System.IO.File.Delete(File("a.eml"));

			List<string> progress = _Export("txt");

			// The failure is reported as step 1 of 2, and the export goes on to Mail B.
			Assert.StartsWith("1/2 Failed \"Mail A\"", progress[0]);
			Assert.Equal("b.txt", _OutFiles());
			Assert.Equal("2/2 Export finished: 1 of 2 mails exported", progress.Last());
		}

		[Fact]
		public void HangingMail_TimesOut_AndTheOthersGoOn()
		{
			// Reading a FIFO blocks until someone writes to it.
			System.IO.File.Delete(File("a.eml"));
			// mkfifo and the timeout command below require a Unix-like system.
			Process.Start("mkfifo", File("a.eml")).WaitForExit();
			// With 1 in place of 60, the message below reports a limit of 1 second.
			var manager = new ExportManager("", 1, 2) { OutputDir = File("out") };
			var progress = new List<string>();
			manager.ExportProgress += (s, e) => progress.Add(e.Status.Text);

			manager.DoExport(_mails, ExportManager.GetProfile("txt"));
			// Lets the abandoned reader end.
			Process.Start("timeout", "5 sh -c 'true > \"" + File("a.eml") + "\"'");

			Assert.Equal("Failed \"Mail A\": no result within 1 seconds", progress[0]);
			Assert.Equal("b.txt", _OutFiles());
		}

		/// <summary>
		/// Every report sets Canceled, so DoExport throws CancelException. The mbox then holds Mail
		/// A but not Mail B.
		/// </summary>
		[Fact]
		public void CanceledProgress_StopsTheExport()
		{
			var manager = new ExportManager("", 60, 1) { OutputDir = File("out") };
			manager.ExportProgress += (s, e) => e.Canceled = true;

			Assert.Throws<CancelException>(() => manager.DoExport(_mails, ExportManager.GetProfile("mbox")));
			// The mails started are finished and the one file is closed.
			Assert.Contains("Mail A", _Content(Out("Export.mbox")));
			Assert.DoesNotContain("Mail B", _Content(Out("Export.mbox")));
		}

		[Fact]
		public void Profiles_ListsTheShippedFile_AndAnUnknownNameIsNull()
		{
			// The order matches the order of profiles in the shipped file.
			Assert.Equal(new[] { "txt", "html", "mht", "pdf", "jpg", "csv", "csv-single", "eml", "mbox", "zip", "pdf-single" }, ExportManager.Profiles);
			// An unknown name gives null rather than throwing.
			Assert.Null(ExportManager.GetProfile("nope"));
		}
	}
}

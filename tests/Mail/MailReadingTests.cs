/*
 * Builds mail files in the test folder and checks what the mail readers and MailItem give back for
 * each format. EML and MHT come from MimeKit, MSG comes from MsgKit, and the mbox file is written
 * as plain text. A sample PST is also read from the shared test data beside the solution. Each
 * case runs the same path: the file goes to MailReaderManager or ReaderFactory, each message read
 * becomes a MailHeader, and a MailHeader opens a MailItem for body and attachments. The last tests
 * check MailContainerPath strings and how a file's extension decides whether it counts as mail.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using MimeKit;
using MsgKit;
using Xunit;
using Zaltenor.Mail;
using Zaltenor.MailDex.Lib.PST.Messaging;
using Zaltenor.MailDex.Lib.Readers;
using Zaltenor.MailDex.Lib.Util;

namespace Zaltenor.Tests.Mail
{
	/// <summary>Reading mail files as the viewer does: headers through the readers, the whole mail through MailItem.</summary>
	public class MailReadingTests : TestFolder
	{
		/// <summary>
		/// Reads the file's root folder "/" and wraps its message in a MailHeader; Single() throws
		/// unless the file yields exactly one message.
		/// </summary>
		private static MailHeader _ReadSingleFile(string path)
		{
			var folder = MailReaderManager.Instance.GetFolder(path, "/");
			return new MailHeader(MailReaderManager.Instance.ReadMessages(path, folder, false, true).Single(), path);
		}

		[Theory]
		[InlineData("mail.eml")]
		[InlineData("page.mht")]
		public void EmlAndMht_GiveHeaderBodyAndAttachments(string name)
		{
			// The date is 10:30 at +02:00, so the header must report 08:30 UTC. The Received
			// header's 08:31 +0000 becomes DeliveryTimeUTC.
			var mime = new MimeMessage { Subject = "Quarterly report", Date = new DateTimeOffset(2024, 3, 5, 10, 30, 0, TimeSpan.FromHours(2)) };
			mime.From.Add(new MailboxAddress("Ann Sender", "ann@example.com"));
			mime.To.Add(new MailboxAddress("Bob", "bob@example.com"));
			mime.Cc.Add(new MailboxAddress("Carl", "carl@example.com"));
			mime.Bcc.Add(new MailboxAddress("Dora", "dora@example.com"));
			mime.Headers.Add(HeaderId.Received, "from mx.example.com by mail.example.com; Tue, 5 Mar 2024 08:31:00 +0000");
			var builder = new BodyBuilder { HtmlBody = "<html><body><p>Numbers <b>inside</b></p><img src=\"cid:logo@x\"></body></html>" };
			// The Content-Id matches the img's "cid:logo@x", which makes the PNG a linked body
			// resource and not an attachment.
			builder.LinkedResources.Add("logo.png", new byte[] { 1, 2, 3 }).ContentId = "logo@x";
			builder.Attachments.Add("data.csv", Encoding.ASCII.GetBytes("a;b"));
			mime.Body = builder.ToMessageBody();
			string path = File(name);
			// The same MIME content is written under either name, so only the extension decides
			// whether Helper.IsMHT holds.
			mime.WriteTo(path);

			MailHeader header = _ReadSingleFile(path);
			Assert.Equal("Quarterly report", header.Subject);
			Assert.Equal("ann@example.com", header.From.Address);
			Assert.Equal("Bob", header.To.Single().Name);
			Assert.Equal("carl@example.com", header.CC.Single().Address);
			Assert.Equal("dora@example.com", header.BCC.Single().Address);
			Assert.Equal(new DateTime(2024, 3, 5, 8, 30, 0), header.SubmitTimeUTC);
			Assert.Equal(new DateTime(2024, 3, 5, 8, 31, 0), header.DeliveryTimeUTC);
			Assert.True(header.HasAttachments);
			// Size is the file's length on disk, not the length of the body.
			Assert.Equal(new FileInfo(path).Length, header.Size);

			using (var item = new MailItem(header))
			{
				Assert.Equal(name.EndsWith(".mht"), Helper.IsMHT(item));
				Assert.Equal(BodyType.Html, item.BodyType);
				Assert.Contains("<b>inside</b>", item.Body);
				// Tags are stripped and the img adds no text: "<p>Numbers <b>inside</b></p>"
				// becomes "Numbers inside".
				Assert.Equal("Numbers inside", item.BodyAsPlainText);
				Assert.Contains("Subject: Quarterly report", item.TransportHeader);
				// The inline logo belongs to the body; the only file is data.csv.
				Assert.Equal(1, item.AttachmentCount);
				Assert.Equal("data.csv", item.GetAttachmentFileName(0));
				item.SaveAttachment(0, File("out.csv"));
				Assert.Equal("a;b", System.IO.File.ReadAllText(File("out.csv")));
				item.SaveBody(File("body.html"));
				// SaveBody writes the linked resource next to the body as inline1_logo.png and
				// points the cid reference at that file.
				Assert.Contains("src=\"inline1_logo.png\"", System.IO.File.ReadAllText(File("body.html")));
				Assert.Equal(new byte[] { 1, 2, 3 }, System.IO.File.ReadAllBytes(File("inline1_logo.png")));
			}
		}

		/// <summary>
		/// Writes an MSG with a fixed sender, subject "Status", one To, one Cc and a UTC SentOn.
		/// The fill callback adds the bodies and attachments before the save. The GUID name keeps
		/// several files in one test from colliding.
		/// </summary>
		private string _WriteMsg(Action<Email> fill)
		{
			string path = File(Guid.NewGuid().ToString("N") + ".msg");
			using (var email = new Email(new Sender("ann@example.com", "Ann Sender"), "Status"))
			{
				email.Recipients.AddTo("bob@example.com", "Bob");
				email.Recipients.AddCc("carl@example.com", "Carl");
				email.SentOn = new DateTime(2024, 3, 5, 8, 30, 0, DateTimeKind.Utc);
				fill(email);
				email.Save(path);
			}
			return path;
		}

		[Fact]
		public void Msg_GivesHeaderBodyAttachmentsAndEml()
		{
			string path = _WriteMsg(email =>
			{
				email.BodyText = "All green";
				email.BodyHtml = "<html><body>All <i>green</i></body></html>";
				email.Attachments.Add(new MemoryStream(Encoding.ASCII.GetBytes("log line")), "run.log");
			});

			MailHeader header = _ReadSingleFile(path);
			Assert.Equal("Status", header.Subject);
			Assert.Equal("Ann Sender", header.From.Name);
			Assert.Equal("ann@example.com", header.From.Address);
			Assert.Equal("bob@example.com", header.To.Single().Address);
			Assert.Equal("carl@example.com", header.CC.Single().Address);
			Assert.Equal(new DateTime(2024, 3, 5, 8, 30, 0), header.SubmitTimeUTC);
			Assert.True(header.HasAttachments);

			using (var item = new MailItem(header))
			{
				Assert.Equal(BodyType.Html, item.BodyType);
				Assert.Contains("<i>green</i>", item.Body);
				// Trim allows for whitespace that the plain-text conversion may add around the
				// text.
				Assert.Equal("All green", item.BodyAsPlainText.Trim());
				Assert.Equal("run.log", item.GetAttachmentFileName(0));
				item.SaveAttachment(0, File("run.log"));
				Assert.Equal("log line", System.IO.File.ReadAllText(File("run.log")));

				// The MSG is saved as MIME and loaded back with MimeKit; the subject and the
				// attachment's file name must survive the conversion.
				item.SaveToEML(File("copy.eml"));
				MimeMessage eml = MimeMessage.Load(File("copy.eml"));
				Assert.Equal("Status", eml.Subject);
				Assert.Equal("run.log", eml.Attachments.Single().ContentDisposition.FileName);
			}
		}

		[Fact]
		public void Msg_WithOnlyRtf_HasRtfBody()
		{
			// With only an RTF body the raw RTF is kept as Body, and the plain text drops the
			// control words: "Only \b rich\b0  text" becomes "Only rich text".
			string path = _WriteMsg(email => email.BodyRtf = @"{\rtf1\ansi{\fonttbl{\f0 Arial;}}\f0 Only \b rich\b0  text\par}");

			using (var item = new MailItem(_ReadSingleFile(path)))
			{
				Assert.Equal(BodyType.Rtf, item.BodyType);
				Assert.StartsWith(@"{\rtf1", item.Body);
				Assert.Equal("Only rich text", item.BodyAsPlainText);
			}
		}

		[Fact]
		public void Mbox_GivesBothMessages()
		{
			string path = File("box.mbox");
			// Each message starts with a "From " separator line, so the file holds two messages in
			// this order.
			System.IO.File.WriteAllText(path,
				"From ann@example.com Tue Mar  5 08:30:00 2024\n" +
				"From: Ann <ann@example.com>\nTo: bob@example.com\nSubject: First\nDate: Tue, 5 Mar 2024 08:30:00 +0000\n\nFirst body\n\n" +
				"From bob@example.com Wed Mar  6 09:00:00 2024\n" +
				"From: Bob <bob@example.com>\nTo: ann@example.com\nSubject: Second\nDate: Wed, 6 Mar 2024 09:00:00 +0000\n\nSecond body\n");

			using (IReader reader = ReaderFactory.GetReader(path))
			{
				// Reads from the root folder with the first flag true, turning each message into a
				// MailHeader against the reader's file path.
				var headers = reader.ReadMessages(reader.RootFolder, true, true).Select(m => new MailHeader(m, reader.FilePath)).ToList();
				Assert.Equal(new[] { "First", "Second" }, headers.Select(h => h.Subject));
				Assert.Equal("bob@example.com", headers[1].From.Address);
				// "Wed, 6 Mar 2024 09:00:00 +0000" is already UTC, so SubmitTimeUTC is 09:00.
				Assert.Equal(new DateTime(2024, 3, 6, 9, 0, 0), headers[1].SubmitTimeUTC);
				using (var item = new MailItem(headers[1]))
					Assert.Equal("Second body", item.BodyAsPlainText.Trim());
				// An id that is no message start finds nothing.
				Assert.Null(reader.ReadMessage("7"));
			}
		}

		/// <summary>
		/// Depth-first pre-order search by name: the folder itself, then each subfolder in turn;
		/// returns null when nothing matches.
		/// </summary>
		private static Folder _Find(Folder folder, string name)
		{
			return folder.Name == name ? folder : folder.SubFolders.Select(f => _Find(f, name)).FirstOrDefault(f => f != null);
		}

		[Fact]
		public void SamplePst_GivesTheTenMessagesOfItsFolder()
		{
			// Walks up from the test binaries until the folder holding Zaltenor.sln is found; the
			// sample PST lies under its parent's shared/testdata.
			string root = AppDomain.CurrentDomain.BaseDirectory;
			while (!System.IO.File.Exists(System.IO.Path.Combine(root, "Zaltenor.sln")))
				root = Directory.GetParent(root).FullName;
			string pst = System.IO.Path.Combine(root, "..", "shared", "testdata", "sample.pst");

			using (IReader reader = ReaderFactory.GetReader(pst))
			{
				Folder folder = _Find(reader.RootFolder, "dev_age_apache_org");
				// Looking the folder up again by its path must return the same Folder instance.
				Assert.Same(folder, reader.GetFolder(folder.Path));
				var headers = reader.ReadMessages(folder, false, true).Select(m => new MailHeader(m, reader.FilePath)).ToList();
				Assert.Equal(10, headers.Count);
				// Reading the whole tree from the root also gives ten, so no other folder of the
				// sample holds messages.
				Assert.Equal(10, reader.ReadMessages(reader.RootFolder, true, true).Count());

				MailHeader first = headers[0];
				Assert.StartsWith("[I] How to install Apache Age 1.4.0", first.Subject);
				Assert.Equal("git@apache.org", first.From.Address);
				Assert.Equal(new DateTime(2023, 12, 27, 4, 1, 22), first.SubmitTimeUTC);
				// A header read from a PST keeps the folder path as its InternalPath.
				Assert.Equal(folder.Path, first.InternalPath);
				using (var item = new MailItem(first))
					Assert.Contains("glazkovalex opened a new issue", item.BodyAsPlainText);
			}
			MailReaderManager.Instance.ReleaseReaders(pst);
		}

		[Fact]
		public void ContainerPath_RoundTrips()
		{
			// The string form is file path, "::", folder, then "|T" for recursive.
			var path = new MailContainerPath("/data/a.pst", "/Top/Inbox", true);
			MailContainerPath back = MailContainerPath.Parse(path.ToString());

			Assert.Equal("/data/a.pst::/Top/Inbox|T", path.ToString());
			Assert.Equal((path.FilePath, path.Folder, path.Recursively), (back.FilePath, back.Folder, back.Recursively));
			// Detection by extension works on the full container string and still reports PST.
			Assert.Equal(MailFileFormat.PST, Helper.GetFileTypeByExtension(path.ToString()));
			// A string without a folder part parses to null.
			Assert.Null(MailContainerPath.Parse("/data/a.pst"));
		}

		[Fact]
		public void FileOfAnotherExtension_IsNoMailFile()
		{
			string path = File("notes.txt");
			System.IO.File.WriteAllText(path, "From: ann@example.com\n\nhello\n");

			// The content looks like a mail header, yet the .txt extension alone makes it no mail
			// file and gives no reader.
			Assert.False(Helper.IsMailFile(path));
			Assert.Equal(MailFileFormat.NONE, Helper.GetFileTypeByExtension(path));
			Assert.Null(ReaderFactory.GetReader(path));
		}
	}
}

/*
 * Checks the mail pane's HTML page and the attachment, reply and forward actions on mails written
 * with MimeKit. _WriteMail builds a mail with a fixed sender, recipients, a copy and a report.csv
 * attachment. It reads the mail back through MailReaderManager into a MailHeader, and the tests
 * open it as a MessageMailItem. _Page renders a mail with MailHTMLFormatter and returns the page
 * file's text. _RunAndFind runs an action and returns the one new file of a given name under
 * TempFolder.Root, where attachments and drafts are written. Each test starts from a FakeViewer
 * installed with default settings.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using MimeKit;
using Xunit;
using Zaltenor.Mail;
using Zaltenor.MailDex.Lib.Util;
using Zaltenor.MV.Actions;
using Zaltenor.MV.Mail;
using Zaltenor.Toys;

namespace Zaltenor.Tests.Viewer
{
	/// <summary>The mail pane's page, its attachments, and the reply and forward drafts.</summary>
	public class MailPaneTests : ViewerFolder
	{
		public MailPaneTests()
		{
			Context.ConsoleMode = true;
			new FakeViewer().Install();
		}

		/// <summary>A mail from Ann to Bob and Cy, copy to Carl, with report.csv attached.</summary>
		private MailHeader _WriteMail(string subject, Action<BodyBuilder> body)
		{
			// The fixed date is what the page must show as 2024-03-05 in the yyyy-MM-dd HH:mm
			// format.
			var mime = new MimeMessage { Subject = subject, Date = new DateTimeOffset(2024, 3, 5, 10, 30, 0, TimeSpan.Zero) };
			mime.From.Add(new MailboxAddress("Ann Sender", "ann@example.com"));
			mime.To.Add(new MailboxAddress("Bob", "bob@example.com"));
			mime.To.Add(new MailboxAddress("Cy", "cy@example.com"));
			mime.Cc.Add(new MailboxAddress("Carl", "carl@example.com"));
			var builder = new BodyBuilder();
			body(builder);
			builder.Attachments.Add("report.csv", Encoding.ASCII.GetBytes("a;b"));
			mime.Body = builder.ToMessageBody();
			// A GUID name keeps each mail's file apart in the test folder.
			string path = File(Guid.NewGuid().ToString("N") + ".eml");
			mime.WriteTo(path);
			var folder = MailReaderManager.Instance.GetFolder(path, "/");
			// The file's "/" folder holds the one mail just written, which becomes the header for
			// that path.
			return new MailHeader(MailReaderManager.Instance.ReadMessages(path, folder, false, true).Single(), path);
		}

		private static string _Page(IMailItem mail, bool plainText)
		{
			// FormatMessage returns the URL of a page file, and its local path is read back as
			// text.
			string url = MailHTMLFormatter.FormatMessage(mail, plainText, "yyyy-MM-dd HH:mm", "Arial", true);
			return System.IO.File.ReadAllText(new Uri(url).LocalPath);
		}

		/// <summary>Runs the action and returns the one file named name it wrote under the temp root.</summary>
		private static string _RunAndFind(Zaltenor.Toys.Action action, string name)
		{
			return _RunAndFind(() => action.Run(), name);
		}

		private static string _RunAndFind(System.Action run, string name)
		{
			// Directory.GetFiles throws on a missing directory, so the root is created first.
			Directory.CreateDirectory(TempFolder.Root);
			var before = Directory.GetFiles(TempFolder.Root, name, SearchOption.AllDirectories);
			run();
			// Files of that name that existed before are excluded, and Single requires exactly one
			// new one.
			return Directory.GetFiles(TempFolder.Root, name, SearchOption.AllDirectories).Except(before).Single();
		}

		[Fact]
		public void HtmlMail_PageHoldsHeaderAndBody_PlainTextSwitchShowsText()
		{
			MailHeader header = _WriteMail("Quarterly", b =>
			{
				b.HtmlBody = "<html><head><style>p{color:red}</style></head><body><p>Hello <b>world</b></p>" +
					"<img src=\"http://remote.example/track.png\"><img src=\"cid:logo@x\"></body></html>";
				// The content ID matches the page's cid:logo@x image, so the logo counts as an
				// inline image.
				b.LinkedResources.Add("logo.png", new byte[] { 1, 2, 3 }).ContentId = "logo@x";
			});
			using (var mail = new MessageMailItem(header))
			{
				string page = _Page(mail, false);
				Assert.Contains("Quarterly", page);
				Assert.Contains("mailto:ann@example.com", page);
				Assert.Contains("attachment://0", page);
				Assert.Contains("2024-03-05", page);
				Assert.Contains("<p>Hello <b>world</b></p>", page);
				Assert.Contains("p{color:red}", page);
				Assert.Contains("font-family:'Arial'", page);
				// Remote images are off by default; the inline logo is put into the page.
				Assert.DoesNotContain("remote.example", page);
				// The inline image is put into the page as a base64 data URI of its bytes.
				Assert.Contains("data:image/png;base64," + Convert.ToBase64String(new byte[] { 1, 2, 3 }), page);

				string text = _Page(mail, true);
				Assert.Contains("Quarterly", text);
				// With plainText true, the HTML body is shown as its text in a pre block without
				// the markup.
				Assert.Contains("<pre>Hello world</pre>", text);
				Assert.DoesNotContain("<b>world</b>", text);
			}
		}

		[Fact]
		public void PlainTextMail_PageShowsEscapedText()
		{
			MailHeader header = _WriteMail("Plain", b => b.TextBody = "Line 1 <tag> & more\nLine 2");
			using (var mail = new MessageMailItem(header))
			{
				string page = _Page(mail, false);
				Assert.Contains("Plain", page);
				Assert.Contains("report.csv", page);
				// Plain text is HTML-escaped: < > & become &lt; &gt; &amp;.
				Assert.Contains("Line 1 &lt;tag&gt; &amp; more", page);
				Assert.Contains("Line 2</pre>", page);
			}
		}

		[Fact]
		public void OpenAttachment_WritesItToTempFile()
		{
			MailHeader header = _WriteMail("Files", b => b.TextBody = "see file");
			using (var mail = new MessageMailItem(header))
			{
				// Opening attachment 0 writes report.csv with its content under the temp root.
				string path = _RunAndFind(new ActionProcessAttachment(mail, 0, OpenAttachmentType.Open), "report.csv");
				Assert.Equal("a;b", System.IO.File.ReadAllText(path));
			}
		}

		[Fact]
		public void AttachmentLink_LeftPressInThePane_OpensTheAttachment()
		{
			MailHeader header = _WriteMail("Files", b => b.TextBody = "see file");
			using (var mail = new MessageMailItem(header))
			using (var form = new Form())
			{
				var pane = new Zaltenor.MV.Ribbon.ucMailViewer { Dock = DockStyle.Fill };
				form.Controls.Add(pane);
				form.Show();
				// The web view is set up before a message is shown in it.
				pane.InitWebView();
				pane.ShowMessage(mail);

				// A left press on the link's text, as the user does it in the renderer stand-in.
				TextBox text = pane.WebView2.Controls.OfType<TextBox>().Single();
				// The point lies two characters into "report.csv", moved by (1, 3) so the press
				// falls on the link text.
				Point at = text.GetPositionFromCharIndex(text.Text.IndexOf("report.csv") + 2) + new Size(1, 3);
				// OnMouseDown is protected, so the press is raised by reflection.
				MethodInfo press = typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance);
				string path = _RunAndFind(() => press.Invoke(text, new object[] { new MouseEventArgs(MouseButtons.Left, 1, at.X, at.Y, 0) }), "report.csv");

				Assert.Equal("a;b", System.IO.File.ReadAllText(path));
			}
		}

		[Fact]
		public void ReplyAll_DraftGoesToSenderAndAllRecipients()
		{
			MailHeader header = _WriteMail("Re: Budget", b => b.TextBody = "Numbers attached");
			// With true the reply goes to everyone; the draft is written as draft.eml.
			MimeMessage draft = MimeMessage.Load(_RunAndFind(new ActionReply(header, true), "draft.eml"));

			// X-Unsent set to 1 marks the draft as a mail still to be sent.
			Assert.Equal("1", draft.Headers["X-Unsent"]);
			// A subject that already starts with "Re: " gets no second prefix.
			Assert.Equal("Re: Budget", draft.Subject);
			// To holds the sender followed by the original To recipients, and the Cc is carried
			// over.
			Assert.Equal(new[] { "ann@example.com", "bob@example.com", "cy@example.com" }, draft.To.Mailboxes.Select(m => m.Address));
			Assert.Equal("carl@example.com", draft.Cc.Mailboxes.Single().Address);
			Assert.Contains("Numbers attached", draft.TextBody);
			// A reply does not carry the attachment; a forward does.
			Assert.Empty(draft.Attachments);
		}

		[Fact]
		public void Reply_DraftGoesToSenderOnly()
		{
			MailHeader header = _WriteMail("Budget", b => b.TextBody = "Numbers attached");
			MimeMessage draft = MimeMessage.Load(_RunAndFind(new ActionReply(header, false), "draft.eml"));

			// A subject without a prefix gets "RE: ".
			Assert.Equal("RE: Budget", draft.Subject);
			Assert.Equal("ann@example.com", draft.To.Mailboxes.Single().Address);
			Assert.Empty(draft.Cc);
		}

		[Fact]
		public void Forward_DraftHasNoRecipientAndCarriesTheAttachment()
		{
			MailHeader header = _WriteMail("Re: Budget", b => b.TextBody = "Numbers attached");
			MimeMessage draft = MimeMessage.Load(_RunAndFind(new ActionEditAndForward(header), "draft.eml"));

			// A forward adds "FW: " even in front of "Re: ".
			Assert.Equal("FW: Re: Budget", draft.Subject);
			Assert.Empty(draft.To);
			Assert.Contains("Numbers attached", draft.TextBody);
			var attachment = (MimePart)draft.Attachments.Single();
			Assert.Equal("report.csv", attachment.FileName);
			using (var ms = new MemoryStream())
			{
				// The attachment content is decoded to its raw bytes before comparing.
				attachment.Content.DecodeTo(ms);
				Assert.Equal("a;b", Encoding.ASCII.GetString(ms.ToArray()));
			}
		}
	}
}

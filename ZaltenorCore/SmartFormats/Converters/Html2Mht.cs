/*
 * Builds an MHTML document from an HTML page. The page text becomes the quoted-printable root of a
 * multipart/related body. _Links scans the page for relative src, href and background values and
 * collects its title, and _LocalPath maps each link onto a file beside the source file. Each
 * existing file is attached in base64 with the link as its Content-Location, and the message is
 * returned as bytes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MimeKit;
using MimeKit.Text;

namespace Zaltenor.SmartFormats.Converters
{
	/// <summary>
	/// HTML to MHTML: a multipart/related message whose root is the HTML page, followed by each
	/// local file the page refers to (images, style sheets, frames), found by its Content-Location.
	/// Properties: Subject (else the page's title).
	/// </summary>
	internal class Html2Mht : BaseConverter
	{
		public override IConvData Convert(IConvData data)
		{
			ConvData source = ConvData.Of(data);
			string html = source.GetText();
			// When the data has no file name, baseDir stays null, every link is skipped at the
			// check below, and only the page is packed.
			string baseDir = source.FileName == null ? null : Path.GetDirectoryName(source.FileName);
			string pageName = source.FileName == null ? "index.html" : Path.GetFileName(source.FileName);

			TextPart page = new TextPart(TextFormat.Html) { Text = html };
			page.ContentTransferEncoding = ContentEncoding.QuotedPrintable;
			// Escaping keeps a name such as "my page.html" valid as a relative URI
			// ("my%20page.html").
			page.ContentLocation = new Uri(Uri.EscapeDataString(pageName), UriKind.Relative);

			MultipartRelated related = new MultipartRelated();
			related.Root = page;
			string title = null;
			foreach (string link in _Links(html, ref title))
			{
				string path = baseDir == null ? null : _LocalPath(baseDir, link);
				Uri location;
				// The link text, not the resolved path, becomes the Content-Location, so it
				// matches the reference in the page.
				if (path == null || !File.Exists(path) || !Uri.TryCreate(link, UriKind.Relative, out location))
					continue;
				MimePart part = new MimePart(MimeTypes.GetMimeType(path));
				part.Content = new MimeContent(new MemoryStream(File.ReadAllBytes(path)));
				part.ContentTransferEncoding = ContentEncoding.Base64;
				part.ContentLocation = location;
				related.Add(part);
			}

			MimeMessage message = new MimeMessage();
			// The Subject property wins; the title is only known once _Links has run.
			message.Subject = this.Properties.GetPropertyValue("Subject") ?? title ?? string.Empty;
			message.Date = DateTimeOffset.Now;
			message.Body = related;
			using (MemoryStream ms = new MemoryStream())
			{
				message.WriteTo(ms);
				return ConvData.CreateFromBytes(ms.ToArray());
			}
		}

		/// <summary>
		/// Every relative link of src, href or background attributes (once each), and the title.
		/// </summary>
		private static List<string> _Links(string html, ref string title)
		{
			List<string> links = new List<string>();
			HtmlTokenizer tokenizer = new HtmlTokenizer(new StringReader(html));
			HtmlToken token;
			bool inTitle = false;
			while (tokenizer.ReadNextToken(out token))
			{
				if (token.Kind == HtmlTokenKind.Data && inTitle)
					title = (title ?? string.Empty) + ((HtmlDataToken) token).Data;
				if (token.Kind != HtmlTokenKind.Tag)
					continue;
				HtmlTagToken tag = (HtmlTagToken) token;
				if (tag.Id == HtmlTagId.Title)
					inTitle = !tag.IsEndTag;
				if (tag.IsEndTag)
					continue;
				foreach (HtmlAttribute attr in tag.Attributes)
				{
					if (attr.Id != HtmlAttributeId.Src && attr.Id != HtmlAttributeId.Href && attr.Id != HtmlAttributeId.Background)
						continue;
					string value = (attr.Value ?? string.Empty).Trim();
					// Links to other pages (a href) stay links; style sheets are kept.
					if (tag.Id == HtmlTagId.A)
						continue;
					Uri absolute;
					// Empty, "#" fragment, rooted "/" and absolute values are skipped, and each
					// link is kept once.
					if (value.Length > 0 && !value.StartsWith("#") && !value.StartsWith("/") && !links.Contains(value)
						&& !Uri.TryCreate(value, UriKind.Absolute, out absolute))
						links.Add(value);
				}
			}
			return links;
		}

		private static string _LocalPath(string baseDir, string link)
		{
			try
			{
				// Query and fragment are cut, so "img/a%20b.png?v=2" becomes "img/a b.png" before
				// separators are changed.
				string relative = Uri.UnescapeDataString(link.Split('?', '#')[0]).Replace('/', Path.DirectorySeparatorChar);
				return Path.GetFullPath(Path.Combine(baseDir, relative));
			}
			catch (ArgumentException)
			{
				return null;
			}
			catch (NotSupportedException)
			{
				return null;
			}
		}
	}
}

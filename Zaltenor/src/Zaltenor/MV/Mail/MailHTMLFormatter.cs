using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Zaltenor.Mail;
using Zaltenor.Toys;

namespace Zaltenor.MV.Mail
{
	/// <summary>
	/// Builds the page the mail pane shows: the mail's header (MailHTMLHeader) above its body, as one
	/// HTML file in a new temp folder. An HTML body keeps its markup and styles; a plain-text or RTF
	/// body, and every body when plain text is asked for, is shown as text. Unless the
	/// DisplayRemoteImages setting is on, remote images are replaced by a placeholder.
	/// </summary>
	public class MailHTMLFormatter
	{
		private const RegexOptions _Options = RegexOptions.IgnoreCase | RegexOptions.Singleline;

		/// <summary>
		/// Writes the page and returns its file URL. With compressFiles the body's inline images go
		/// into the page itself (data URIs), so the page is a single file; else they stay beside it.
		/// </summary>
		public static string FormatMessage(IMailItem mail, bool usePlainText, string dateFormat, string fontFamilyName, bool compressFiles)
		{
			string folder = TempFolder.CreateFolder();
			string header = MailHTMLHeader.Generate(mail, MailHTMLConfiguration.Visible, dateFormat);
			string styles = _HeadStyles(header) + "<style>pre{white-space:pre-wrap;font-family:inherit}</style>";
			if (!string.IsNullOrEmpty(fontFamilyName))
				styles += "<style>body{font-family:'" + fontFamilyName.Replace("'", "") + "'}</style>";

			string body;
			if (!usePlainText && mail.BodyType == BodyType.HTMLBody)
			{
				string html = _ReadHtmlBody(mail, folder, compressFiles);
				if (!AppContext.Settings.DisplayRemoteImages)
					html = Regex.Replace(html, @"(<img\b[^>]*?\bsrc\s*=\s*[""']?)https?:[^""'\s>]*", "$1" + _Placeholder(), _Options);
				styles += _HeadStyles(html);
				body = _BodyOf(html);
			}
			else
			{
				body = "<pre>" + WebUtility.HtmlEncode(mail.BodyAsPlainText) + "</pre>";
			}

			string page = "<!DOCTYPE html><html><head><meta charset=\"utf-8\">" + styles + "</head><body>" +
				"<div class=\"mail-header\">" + _BodyOf(header) + "</div><hr>" +
				"<div class=\"mail-body\">" + body + "</div></body></html>";
			string path = Path.Combine(folder, "message.html");
			File.WriteAllText(path, page, new UTF8Encoding(true));
			return new Uri(path).AbsoluteUri;
		}

		/// <summary>
		/// The HTML body as SaveBody writes it (inline images beside it); with inline, the images are
		/// put into the markup as data URIs and their files removed.
		/// </summary>
		private static string _ReadHtmlBody(IMailItem mail, string folder, bool inline)
		{
			string path = Path.Combine(folder, "body.html");
			mail.SaveBody(path);
			string html = File.ReadAllText(path);
			File.Delete(path);
			if (inline)
			{
				foreach (string file in Directory.GetFiles(folder))
				{
					html = html.Replace(Path.GetFileName(file), _DataUri(MimeKit.MimeTypes.GetMimeType(file), File.ReadAllBytes(file)));
					File.Delete(file);
				}
			}
			return html;
		}

		/// <summary>The style elements of the document's head.</summary>
		private static string _HeadStyles(string html)
		{
			var sb = new StringBuilder();
			Match head = Regex.Match(html, @"<head\b.*?</head\s*>", _Options);
			foreach (Match style in Regex.Matches(head.Value, @"<style\b.*?</style\s*>", _Options))
				sb.Append(style.Value);
			return sb.ToString();
		}

		/// <summary>The content of the document's body; a fragment without body tag as it is, less its head.</summary>
		private static string _BodyOf(string html)
		{
			Match body = Regex.Match(html, @"<body\b[^>]*>(.*?)(</body\s*>|$)", _Options);
			if (body.Success)
				return body.Groups[1].Value;
			return Regex.Replace(html, @"<!DOCTYPE[^>]*>|</?html\b[^>]*>|<head\b.*?</head\s*>", string.Empty, _Options);
		}

		/// <summary>The image shown in place of a remote one.</summary>
		private static string _Placeholder()
		{
			using (Stream s = typeof(MailHTMLFormatter).Assembly.GetManifestResourceStream("Zaltenor.MV.Resources.dialog-disable.png"))
			using (var ms = new MemoryStream())
			{
				s.CopyTo(ms);
				return _DataUri("image/png", ms.ToArray());
			}
		}

		private static string _DataUri(string mimeType, byte[] data)
		{
			return "data:" + mimeType + ";base64," + Convert.ToBase64String(data);
		}
	}
}

using System;
using System.IO;
using System.Net;
using System.Text;
using System.Linq;
using Zaltenor.Toys;

namespace Zaltenor.Mail
{
	/// <summary>
	/// What a header made by MailHTMLHeader holds: on screen (Visible) addresses are mailto: links,
	/// attachments "attachment://N" links (N: index for IMailItem.SaveAttachment), and a script posts a
	/// pressed link to the viewer; in print, plain text.
	/// </summary>
	public sealed class MailHTMLConfiguration
	{
		public static readonly MailHTMLConfiguration Visible = new MailHTMLConfiguration(true);
		public static readonly MailHTMLConfiguration Printable = new MailHTMLConfiguration(false);

		private MailHTMLConfiguration(bool links)
		{
			Links = links;
		}

		public bool Links { get; }
	}

	/// <summary>
	/// The header of a message (from, to, cc, bcc, subject, times, attachments) as an HTML page.
	/// </summary>
	public static class MailHTMLHeader
	{
		/// <summary>The header page, times in local time written with dateFormat.</summary>
		public static string Generate(IMailItem mail, MailHTMLConfiguration config, string dateFormat)
		{
			return Generate(mail, config, dateFormat, true);
		}

		/// <summary>Writes the header page to a new temp folder and returns the file's path.</summary>
		public static string Save(IMailItem mail, MailHTMLConfiguration config, string dateFormat, bool showLocalTime)
		{
			string path = Path.Combine(TempFolder.CreateFolder(), "header.html");
			File.WriteAllText(path, Generate(mail, config, dateFormat, showLocalTime), new UTF8Encoding(true));
			return path;
		}

		private static string Generate(IMailItem mail, MailHTMLConfiguration config, string dateFormat, bool localTime)
		{
			MailHeader h = mail.Header;
			var sb = new StringBuilder();
			sb.Append("<!DOCTYPE html><html><head><meta charset=\"utf-8\"><style>")
				.Append("body{font-family:sans-serif;font-size:10pt;margin:4px}td{vertical-align:top;padding:1px 4px}td.n{font-weight:bold;white-space:nowrap}")
				.Append("</style></head><body><table>");

			_Row(sb, Localizer.HtmlHeader_From, _Address(h.From, config));
			_Row(sb, Localizer.HtmlHeader_To, string.Join("; ", h.To.Select(a => _Address(a, config))));
			if (h.CC.Count > 0)
				_Row(sb, Localizer.HtmlHeader_CC, string.Join("; ", h.CC.Select(a => _Address(a, config))));
			if (h.BCC.Count > 0)
				_Row(sb, Localizer.HtmlHeader_BCC, string.Join("; ", h.BCC.Select(a => _Address(a, config))));
			_Row(sb, Localizer.HtmlHeader_Subject, _Encode(h.Subject));
			if (h.HasSubmitTime)
				_Row(sb, Localizer.HtmlHeader_Sent, _Time(h.SubmitTimeUTC, dateFormat, localTime));
			if (h.HasDeliveryTime)
				_Row(sb, Localizer.HtmlHeader_Received, _Time(h.DeliveryTimeUTC, dateFormat, localTime));

			if (mail.AttachmentCount > 0)
			{
				var names = Enumerable.Range(0, mail.AttachmentCount).Select(i => config.Links
					? "<a href=\"attachment://" + i + "\">" + _Encode(mail.GetAttachmentFileName(i)) + "</a>"
					: _Encode(mail.GetAttachmentFileName(i)));
				_Row(sb, Localizer.HtmlHeader_Attachments, string.Join("; ", names));
			}

			sb.Append("</table>");
			// On screen a pressed link is posted to the viewer (WebViewActionsHandler): its href and the
			// press position, which open the attachment or show its menu.
			if (config.Links)
				sb.Append("<script>document.addEventListener('mousedown', function (e) { var a = e.target.closest('a[href]'); " +
					"if (a && window.chrome && window.chrome.webview) window.chrome.webview.postMessage({ Key: 'mousedown', " +
					"Value: { X: Math.round(e.clientX), Y: Math.round(e.clientY), Href: a.getAttribute('href') } }); });</script>");
			sb.Append("</body></html>");
			return sb.ToString();
		}

		private static void _Row(StringBuilder sb, string name, string html)
		{
			sb.Append("<tr><td class=\"n\">").Append(_Encode(name)).Append(":</td><td>").Append(html).Append("</td></tr>");
		}

		private static string _Address(MailAddress a, MailHTMLConfiguration config)
		{
			if (!config.Links || a.Address.Length == 0)
				return _Encode(a.ToString());
			return "<a href=\"mailto:" + _Encode(a.Address) + "\">" + _Encode(a.ToString()) + "</a>";
		}

		private static string _Time(DateTime utc, string dateFormat, bool localTime)
		{
			string format = string.IsNullOrEmpty(dateFormat) ? "g" : dateFormat;
			return _Encode(localTime ? utc.ToLocalTime().ToString(format) : utc.ToString(format) + " UTC");
		}

		private static string _Encode(string text)
		{
			return WebUtility.HtmlEncode(text ?? string.Empty);
		}
	}
}

using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using MimeKit;

namespace Zaltenor.Export.Exporters
{
	/// <summary>
	/// Unpacks MHT (MHTML) web archives into plain HTML files.
	/// </summary>
	public class HtmlExporterHelper
	{
		/// <summary>
		/// Writes the page of the MHT file to htmlPath (UTF-8) and each resource it holds (images,
		/// style sheets) beside it; the page's references by Content-Location or "cid:" are pointed
		/// to those files. A plain-text archive gives its text as a preformatted page.
		/// </summary>
		public void MHT2HTML(string mhtPath, string htmlPath)
		{
			MimeMessage message = MimeMessage.Load(mhtPath);
			string html = message.HtmlBody;
			string dir = Path.GetDirectoryName(Path.GetFullPath(htmlPath));
			if (html == null)
			{
				html = "<html><body><pre>" + WebUtility.HtmlEncode(message.TextBody ?? string.Empty) + "</pre></body></html>";
			}
			else
			{
				int n = 0;
				foreach (MimePart part in message.BodyParts.OfType<MimePart>())
				{
					TextPart text = part as TextPart;
					if ((text != null && text.IsHtml && text.Text == html) || part.Content == null
						|| (part.ContentLocation == null && string.IsNullOrEmpty(part.ContentId)))
						continue;

					string name = part.FileName;
					if (string.IsNullOrEmpty(name) && part.ContentLocation != null)
						name = Path.GetFileName(part.ContentLocation.OriginalString.Split('?', '#')[0].Replace('\\', '/').Split('/').Last());
					name = "mht" + (++n) + "_" + SimpleExporter.SafeFileName(string.IsNullOrEmpty(name) ? "part" : name);
					using (FileStream to = File.Create(Path.Combine(dir, name)))
						part.Content.DecodeTo(to);

					if (part.ContentLocation != null)
						html = _Replace(html, part.ContentLocation.OriginalString, name);
					if (!string.IsNullOrEmpty(part.ContentId))
						html = _Replace(html, "cid:" + part.ContentId, name);
				}
			}
			File.WriteAllText(htmlPath, html, new UTF8Encoding(true));
		}

		/// <summary>Replaces a reference standing as an attribute value or a CSS url().</summary>
		private static string _Replace(string html, string reference, string file)
		{
			if (reference.Length == 0)
				return html;
			return Regex.Replace(html, "(?<=[\"'(=])" + Regex.Escape(reference) + "(?=[\"')\\s>])",
				file.Replace("$", "$$"), RegexOptions.IgnoreCase);
		}
	}
}

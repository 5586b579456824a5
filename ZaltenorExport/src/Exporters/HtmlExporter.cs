using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using MimeKit;
using Zaltenor.Mail;
using Zaltenor.SmartFormats;
using Zaltenor.Toys;

namespace Zaltenor.Export.Exporters
{
	/// <summary>
	/// Exports a mail as an HTML page: the header (from, to, subject, times, attachment names)
	/// above the body, with the body's inline images beside the page. The PDF, MHT and image
	/// exporters convert this page.
	/// </summary>
	internal class HtmlExporter : SimpleExporter
	{
		private const string Document = "message.html";

		public HtmlExporter(ExportProfile profile)
			: base (profile) {}

		public override IExportData ProcessItem(MailItem item)
		{
			return this.ProcessItemImpl(item);
		}

		/// <summary>
		/// Writes the page into a new temp folder, which the returned data deletes when disposed.
		/// An MHT file gives its own page.
		/// </summary>
		internal HtmlExportData ProcessItemImpl(MailItem item)
		{
			HtmlExportData data = new HtmlExportData(TempFolder.CreateFolder());
			try
			{
				data.Document = Document;
				string doc = Path.Combine(data.BaseDir, Document);
				if (Helper.IsMHT(item))
				{
					new HtmlExporterHelper().MHT2HTML(item.Header.SourcePath, doc);
				}
				else
				{
					string body;
					if (item.BodyType == BodyType.Html)
					{
						// Inline images are saved beside the page, and the body refers to them.
						item.SaveBody(doc);
						body = File.ReadAllText(doc);
					}
					else
					{
						body = "<pre style=\"white-space:pre-wrap;font-family:inherit\">"
							+ WebUtility.HtmlEncode(item.BodyAsPlainText) + "</pre>";
					}
					string header = MailHTMLHeader.Generate(item, MailHTMLConfiguration.Printable, this.Profile.DateFormat);
					File.WriteAllText(doc, _Merge(header, body, item.Header.Subject), new UTF8Encoding(true));
				}

				foreach (string file in Directory.GetFiles(data.BaseDir))
				{
					if (Path.GetFileName(file) != Document)
						data.AddFile(Path.GetFileName(file));
				}
				return data;
			}
			catch
			{
				data.Dispose();
				throw;
			}
		}

		/// <summary>
		/// Puts the header page's table at the top of the body page, and its style into the head.
		/// A body without a body tag is wrapped in a page of its own.
		/// </summary>
		private static string _Merge(string headerPage, string body, string subject)
		{
			string style = Regex.Match(headerPage, "<style>.*?</style>", RegexOptions.Singleline).Value;
			string table = Regex.Match(headerPage, "<body>(.*)</body>", RegexOptions.Singleline).Groups[1].Value + "<hr/>";
			Match bodyTag = Regex.Match(body, "<body[^>]*>", RegexOptions.IgnoreCase);
			if (!bodyTag.Success)
			{
				return "<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>" + WebUtility.HtmlEncode(subject)
					+ "</title>" + style + "</head><body>" + table + body + "</body></html>";
			}
			body = body.Insert(bodyTag.Index + bodyTag.Length, table);
			Match headTag = Regex.Match(body, "<head[^>]*>", RegexOptions.IgnoreCase);
			if (headTag.Success && headTag.Index < bodyTag.Index)
				return body.Insert(headTag.Index + headTag.Length, "<meta charset=\"utf-8\">" + style);
			return body.Insert(bodyTag.Index, style);
		}

		/// <summary>
		/// The text of an MHT file: its plain-text part, else its HTML page as text.
		/// </summary>
		public static string MHT2TXT(string path)
		{
			MimeMessage message = MimeMessage.Load(path);
			if (!string.IsNullOrEmpty(message.TextBody))
				return message.TextBody;
			return new Factory().ConvertString(message.HtmlBody ?? string.Empty, "html", "txt");
		}
	}
}

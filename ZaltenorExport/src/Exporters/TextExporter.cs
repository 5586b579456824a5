/*
 * Renders an item as plain text: a header block of localized labels is followed by a blank line
 * and the body. For an MHT source the body comes from its file. Otherwise it is the plain-text
 * body, or the HTML body converted to text when no plain text exists. The result is returned as
 * text data with the default .txt extension and UTF-8 encoding.
 */
using System;
using Zaltenor.Mail;
using System.Text;
using Zaltenor.SmartFormats;

namespace Zaltenor.Export.Exporters
{
	internal class TextExporter : SimpleExporter
	{
		public TextExporter(ExportProfile profile)
			: base (profile) {}
		
		public override IExportData ProcessItem(MailItem item)
		{
			StringBuilder report = new StringBuilder();
			// {0,20} right-aligns each label in 20 characters, so "Subject" is preceded by 13
			// spaces and the colons line up.
			report.AppendFormat("{0,20}: {1}{2}", Localizer.MailHeader_Subject, item.Header.Subject,
				Environment.NewLine);
			report.AppendFormat("{0,20}: {1}{2}", Localizer.MailHeader_From, item.Header.From, 
				Environment.NewLine);
			report.AppendFormat("{0,20}: {1}{2}", Localizer.MailHeader_To, item.Header.To,
				Environment.NewLine);
			report.AppendFormat("{0,20}: {1}{2}", Localizer.MailHeader_SentTime, 
				item.Header.HasSubmitTime ? item.Header.SubmitTime.ToString() : string.Empty,
				Environment.NewLine);
			report.AppendFormat("{0,20}: {1}{2}", Localizer.MailHeader_Attachments,
				this.GetAttachmentsAsText(item), Environment.NewLine);

			// generate
			string text = string.Empty;
			if (Helper.IsMHT(item))
				text = HtmlExporter.MHT2TXT(item.Header.SourcePath);
			else
			{
				if (string.IsNullOrEmpty(item.BodyAsPlainText) && item.BodyType == BodyType.Html)
				{
					Factory fac = new Factory();
					text = fac.ConvertString(item.Body, "html", "txt");
				}
				else
				{
					text = item.BodyAsPlainText;
				}
			}
			text = report.ToString() + Environment.NewLine + text + Environment.NewLine;
			return new TextExportData(text);
		}
	}
}

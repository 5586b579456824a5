/*
 * Converts each item to PDF by exporting it as HTML and running the factory's html-to-pdf
 * converter. The sender, subject and a producer name are written into the document properties. A
 * result that stays in a file is moved into its own temp folder; otherwise the in-memory result is
 * wrapped with a .pdf extension.
 */
using System;
using Zaltenor.Mail;
using Zaltenor.SmartFormats;
using System.IO;
using Zaltenor.Toys;
using System.Text;

namespace Zaltenor.Export.Exporters
{
	internal class PdfExporter : SimpleExporter
	{
		Factory fac = new Factory();

		public PdfExporter(ExportProfile profile)
			: base (profile)
		{}

		public override IExportData ProcessItem(MailItem item)
		{
			// The last stage reached is put into the exception message, so "step=5" means the
			// failure came during path building or conversion.
			int step = 0;
			try
			{
				HtmlExporter hexp = new HtmlExporter(Profile);
				step = 1;
				using(HtmlExportData hedata = hexp.ProcessItemImpl(item))
				{
					step = 2;
					using(IConverter con = fac.GetConverter("html", "pdf"))
					{
						// A clone keeps the per-item Author, Subject and Title entries from piling
						// up in the profile's shared properties across items.
						con.Properties = (PropertyStorage) this.Profile.FormatProperties.Clone();
						step = 3;
						string from = item.Header.From.Name;
						// An empty display name falls back to the sender's full text form.
						if (string.IsNullOrEmpty(from))
							from = item.Header.From.ToString();

						step = 4;
						con.Properties.Add("Author", new Property(from));
						con.Properties.Add("Subject",  new Property(item.Header.Subject));
						con.Properties.Add("Title", new Property(item.Header.Subject));
						con.Properties.Add("Producer", new Property("Zaltenor PdfExport"));

						step = 5;
						string file_path = Path.Combine(hedata.BaseDir, hedata.Document);
						IConvData gendat = con.Convert(ConvData.CreateFromFile(file_path));

						step = 6;
						if ( (gendat.Status & ConvertStatus.NeedsFileName) != 0 )
						{
							return new FileHolderExportData(gendat.FileName, true);
						}
						else
						{
							return new ConvDataExportData(gendat, ".pdf");
						}
					}
				}
			}
			catch(Exception e)
			{
				StringBuilder sb = new StringBuilder(1024);
				sb.AppendFormat("PdfExporter.ProcessItem(), step={0}", step);
				throw new ExportItemException(sb.ToString(), e);
			}
		}
	}
}

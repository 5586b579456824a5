/*
 * Converts each item to MHT in two steps. The item is first exported as HTML into a temp folder,
 * then the factory's html-to-mht converter runs on the main document using the profile's format
 * properties. The HTML temp data is disposed when the method returns. Any failure is rethrown as
 * an ExportItemException with the original as inner exception.
 */
using System;
using Zaltenor.Mail;
using Zaltenor.SmartFormats;
using System.IO;

namespace Zaltenor.Export.Exporters
{
	internal class MhtExporter : SimpleExporter
	{
		Factory fac = new Factory();

		public MhtExporter(ExportProfile profile)
			: base (profile)
		{}

		public override IExportData ProcessItem(MailItem item)
		{
			try
			{
				HtmlExporter hexp = new HtmlExporter(Profile);
				using(HtmlExportData hedata = hexp.ProcessItemImpl(item))
				{
					using(IConverter con = fac.GetConverter("html", "mht"))
					{
						con.Properties = this.Profile.FormatProperties;
						string file_path = Path.Combine(hedata.BaseDir, hedata.Document);
						IConvData gendat = con.Convert(ConvData.CreateFromFile(file_path));

						if ( (gendat.Status & ConvertStatus.NeedsFileName) != 0 )
						{
							return new FileHolderExportData(gendat.FileName, true);
						}
						else
						{
							return new ConvDataExportData(gendat, ".mht");
						}
					}
				}
			}
			catch(Exception e)
			{
				throw new ExportItemException("MhtExporter.ProcessItem()", e);
			}
		}
	}
}

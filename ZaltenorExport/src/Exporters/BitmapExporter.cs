using System;
using System.IO;
using System.Drawing.Imaging;
using Zaltenor.SmartFormats;
using Zaltenor.Mail;

namespace Zaltenor.Export.Exporters
{
	internal class BitmapExporter : SimpleExporter
	{
		Factory fac = new Factory();
		ImageFormat format = ImageFormat.Jpeg;

		public BitmapExporter(ExportProfile profile, ImageFormat format)
			: base (profile)
		{
			this.format = format;
		}

		public override IExportData ProcessItem(MailItem item)
		{
			try
			{
				HtmlExporter hexp = new HtmlExporter(Profile);
				// The intermediate HTML folder is deleted when this block ends, so conversion must
				// finish inside it.
				using(HtmlExportData hedata = hexp.ProcessItemImpl(item))
				{
					using(IConverter con = fac.GetConverter("html", format.ToString()))
					{
						con.Properties = this.Profile.FormatProperties;
						string file_path = Path.Combine(hedata.BaseDir, hedata.Document);
						IConvData gendat = con.Convert(ConvData.CreateFromFile(file_path));

						// A result left in a file is moved into a fresh temp folder owned by the
						// returned data; the emptied result is disposed with its own folder.
						if ( (gendat.Status & ConvertStatus.NeedsFileName) != 0 )
						{
							using (gendat)
								return new FileHolderExportData(gendat.FileName, true);
						}
						else
						{
							// The extension comes from the format name, e.g. ImageFormat.Png gives
							// ".png".
							return new ConvDataExportData(gendat, "." + this.format.ToString().ToLower());
						}
					}
				}
			}
			catch(Exception e)
			{
				throw new ExportItemException("BitmapExporter.ProcessItem()", e);
			}
		}
	}
}

/*
 * Saves each item as exported.eml in a fresh temp folder and hands the file over in place;
 * disposing the returned data deletes the file and that folder.
 */
using System.IO;
using Zaltenor.Mail;
using Zaltenor.Toys;

namespace Zaltenor.Export.Exporters
{
	internal class EmlExporter : SimpleExporter
	{
		public EmlExporter(ExportProfile profile)
			: base (profile) {}

		public override IExportData ProcessItem(MailItem item)
		{
			string tmpdir = TempFolder.CreateFolder();
			string tmppath = Path.Combine(tmpdir, "exported.eml");
			item.SaveToEML(tmppath);
			return new FileHolderExportData(tmppath, false);
		}		
	}
}

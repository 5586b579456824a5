using Zaltenor.Export.Exporters;
using Zaltenor.Mail;

namespace Zaltenor.Export
{
	/// <summary>
	/// Where exported data goes. Init once, then per mail Store, StoreAttachments and Commit, and
	/// Finish once at the end.
	/// </summary>
	internal interface IRepository
	{
		/// <returns>false when the export must not start</returns>
		bool Init();

		/// <summary>
		/// Stores data at the relative place (without extension) and returns the file's full path.
		/// Without data it only gives the one target file of exporters that write all mails into one.
		/// </summary>
		string Store(string place, IExportData data);

		void StoreAttachments(string place, MailItem item);

		/// <summary>Ends the current mail.</summary>
		void Commit();

		void Finish();
	}
}

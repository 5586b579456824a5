namespace Zaltenor.Mail
{
	/// <summary>
	/// Where a message is: its file (a single mail file or a container) and its entry id inside it
	/// (empty for a single mail file). The ids are those of Zaltenor.MailDex.Lib readers.
	/// </summary>
	public class MailLink
	{
		public MailLink(string path, string entryId)
		{
			SourcePath = path ?? string.Empty;
			EntryId = entryId ?? string.Empty;
		}

		public string SourcePath { get; }
		public string EntryId { get; }

		/// <summary>Format of SourcePath, from its extension.</summary>
		public MailFileFormat SourceFormat
		{
			get { return Helper.GetFileTypeByExtension(SourcePath); }
		}
	}
}

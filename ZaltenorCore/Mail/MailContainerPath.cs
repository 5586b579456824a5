namespace Zaltenor.Mail
{
	/// <summary>
	/// A folder inside a mail container, in text form "file::folder|T" (T: with subfolders, F: without;
	/// the "|T" part may be left out, meaning F). Example: "/mail/a.pst::/Inbox/Work|T".
	/// </summary>
	public class MailContainerPath
	{
		private const string Separator = "::";

		public MailContainerPath(string filePath, string folder, bool recursively)
		{
			FilePath = filePath;
			Folder = folder ?? string.Empty;
			Recursively = recursively;
		}

		public string FilePath { get; }
		public string Folder { get; }
		public bool Recursively { get; set; }

		public override string ToString()
		{
			return FilePath + Separator + Folder + (Recursively ? "|T" : "|F");
		}

		/// <summary>The path in text, or null when text is not a container path.</summary>
		public static MailContainerPath Parse(string text)
		{
			TryParse(text, out MailContainerPath path);
			return path;
		}

		public static bool TryParse(string text, out MailContainerPath path)
		{
			path = null;
			if (string.IsNullOrEmpty(text))
				return false;
			int sep = text.IndexOf(Separator, System.StringComparison.Ordinal);
			if (sep <= 0)
				return false;

			string folder = text.Substring(sep + Separator.Length);
			bool recursively = false;
			if (folder.EndsWith("|T") || folder.EndsWith("|F"))
			{
				recursively = folder.EndsWith("|T");
				folder = folder.Substring(0, folder.Length - 2);
			}
			path = new MailContainerPath(text.Substring(0, sep), folder, recursively);
			return true;
		}
	}
}

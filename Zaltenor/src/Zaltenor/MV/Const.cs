/*
 * Shared constants: links, support addresses, exit codes, file dialog filters, timing intervals,
 * startup profile names, file names and image list indexes.
 */
namespace Zaltenor.MV
{
	public static class Const
	{
		public const string SupportURL = "https://www.vendor.example/support/";
		public const string ConnectWithUsURL = "https://www.vendor.example/support/";
		public const string HomeSiteURL = "https://www.vendor.example/pstviewer/lite/";
		public const string PurchaseURL = "http://www.vendor.example/pstviewer/lite/buy/";
		public const string HelpGuideURL = "https://wiki.vendor.example/wiki/spaces/PVLT/overview";
		public const string MailTo = "mailto:supportline@vendor.example";
		public const string ErrorReportSubject = "Incident report of Zaltenor.LP.ConstData.NameOfProduct!";
		public const string ErrorSupportEmails = "<errorreports@vendor.example>";
		/// <summary>
		/// The exit codes are distinct nonzero values, so they cannot be mistaken for a normal exit
		/// code of 0.
		/// </summary>
		public const int ExitCode_License = 200;
		public const int ExitCode_ConcurrenceUser = 300;
		/// <summary>
		/// Pairs of description and pattern are separated by the pipe character, the format of the
		/// Windows Forms file dialog Filter property. Several extensions within one pattern are
		/// joined by semicolons.
		/// </summary>
		public const string OpenFileFilter = "All files (*.*)|*.*|All message files (*.msg;*.eml;*.pst;*.ost;*.mbox)|*.msg;*.eml;*.pst;*.ost;*.mbox;*.mbx|MSG files (*.msg)|*.msg|EML files (*.eml)|*.eml|PST/OST files (*.pst;*.ost)|*.pst;*.ost|MBOX files (*.mbox;*.mbx)|*.mbox;*.mbx|MIME HTML files (*.mht;*.mhtml)|*.mht;*.mhtml";
		/// <summary>
		/// These are pipe-separated extensions without dots; only msg, eml and pst, unlike the
		/// dialog filter above.
		/// </summary>
		public const string FilesExtensions = "msg|eml|pst";
		public const string Action_EnumMails_Result = "Loaded {0} messages, {1} seconds";
		public const int StatusBarStatiInfoInterval = 10000;
		public const int ActionReportInterval = 1000;
		public const string StartProfileMain = "main";
		public const string StartProfileCmdLine = "cmdline";
		public const string WelcomeEmailFilename = "Welcome to PSTViewer Lite!.eml";
		public const string LangSubFolder = "Languages";
		public const string SkinName = "iMaginary";
		public const string LogFile = "PSTViewerProLog.txt";
	}

	/// <summary>
	/// Positions in an image list: folder closed, folder open, the EML and MSG file icons, and
	/// folders.
	/// </summary>
	enum ConstImageIndex : int
	{
		FolderClosed16x16 = 0,
		FolderOpened16x16 = 1,
		FileExtEML16x16 = 2,
		FileExtMSG16x16 = 3,
		Folders16x16 = 4
	}
}

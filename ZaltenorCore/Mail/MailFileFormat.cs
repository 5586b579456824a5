namespace Zaltenor.Mail
{
	/// <summary>
	/// Format of a mail file, as Helper.GetFileTypeByExtension reads it from the extension.
	/// The callers spell several formats more than one way; the spellings of one format share its value.
	/// </summary>
	public enum MailFileFormat
	{
		/// <summary>Not a mail file.</summary>
		NONE = 0,

		EmlFile = 1,

		MSG = 2,
		MsgFile = MSG,

		/// <summary>MHT / MHTML web archive.</summary>
		Mht = 3,

		PST = 4,
		Pst = PST,
		PstFile = PST,
		MicrosoftOutlookPST = PST,

		OST = 5,
		OstFile = OST,
		MicrosoftOutlookOST = OST,

		Mbox = 6,
		MBOX = Mbox,
		MBox = Mbox,

		// Formats named by the callers that this library does not read: never returned for a file.
		VeritasPST = 20,
		EDB = 21,
		Cdo = 22,
		PRIVODEF = 23,
		EMLZIP = 24,
		XMBGZIP = 25
	}
}

namespace Zaltenor.Mail
{
	/// <summary>
	/// Texts of the mail part, English defaults; a language file replaces them (LocalizerContext).
	/// </summary>
	public static class Localizer
	{
		public static string BarItemLoc_MailListSearchVisible_Desc = "Show or hide the search box of the mail list";

		// Labels of the header that MailHTMLHeader writes.
		public static string HtmlHeader_From = "From";
		public static string HtmlHeader_To = "To";
		public static string HtmlHeader_CC = "CC";
		public static string HtmlHeader_BCC = "BCC";
		public static string HtmlHeader_Subject = "Subject";
		public static string HtmlHeader_Sent = "Sent";
		public static string HtmlHeader_Received = "Received";
		public static string HtmlHeader_Attachments = "Attachments";
	}
}

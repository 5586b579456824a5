/*
 * Keeps each text in a public static field, not a constant, so assigning a field replaces its
 * English default at run time; texts with placeholders are format strings for string.Format.
 */
namespace Zaltenor.Export
{
	/// <summary>
	/// Texts of the export part, English defaults; a language file replaces them (LocalizerContext).
	/// </summary>
	public static class Localizer
	{
		// Labels of the text export's header.
		public static string MailHeader_Subject = "Subject";
		public static string MailHeader_From = "From";
		public static string MailHeader_To = "To";
		public static string MailHeader_SentTime = "Sent";
		public static string MailHeader_Attachments = "Attachments";

		public static string Pdf_ErrorSavingAttachment = "Unable to save the attachments for the PDF file.";

		public static string Zip_SaveDialogTitle = "Save the export as a ZIP file";
		/// <summary>
		/// Label and pattern pairs separated by '|', the form a file dialog's Filter expects; the
		/// first pair limits the choice to .zip files.
		/// </summary>
		public static string Zip_SaveDialogFilter = "ZIP files (*.zip)|*.zip|All files (*.*)|*.*";
		public static string Zip_SaveDialogCanceled = "No ZIP file was chosen, the export is canceled.";
		public static string Zip_ErrorEmptyName = "The ZIP file name is empty.";
		public static string Zip_ErrorInitZipComponent = "Unable to create ZIP files.";

		public static string Folder_DialogDescription = "Choose the folder to export the mails to";
		/// <summary>
		/// Message of the CancelException thrown when the folder dialog is not closed with OK.
		/// </summary>
		public static string Folder_DialogCanceled = "No folder was chosen, the export is canceled.";

		// Progress lines: {0} the mail's subject, {1} the file written or the error.
		public static string Progress_Exported = "Exported \"{0}\" to {1}";
		public static string Progress_Failed = "Failed \"{0}\": {1}";
		public static string Progress_Timeout = "no result within {0} seconds";
		public static string Progress_Finished = "Export finished: {0} of {1} mails exported";

		public static string Error_ProfilesFile = "Unable to read the export profiles file {0}";
		/// <summary>
		/// ExportProfile fills {0} with the profile's name and {1} with the value that failed to
		/// parse as the setting's enum or bool.
		/// </summary>
		public static string Error_UnknownSetting = "The export profile {0} has an unknown setting: {1}";
		/// <summary>
		/// {0} is the path as passed, though the length check measures its full path.
		/// </summary>
		public static string Error_PathTooLong = "The path is too long: {0}";
		public static string NoName = "Untitled";
	}
}

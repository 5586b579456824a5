namespace Zaltenor.Export
{
	using System;
    
	/// <summary>
	/// Internal constants for export profiles and the wizard.
	/// </summary>
	public static class Const
	{
		/// <summary>
		/// Given Mail Source
		/// </summary>
		public const string SourceFormat = "Source Format";
		/// <summary>
		/// Expression to select messages
		/// </summary>
		public const string AdvExpr = "AdvExpr";
		/// <summary>
		/// Root folder to export
		/// </summary>
		public const string RootFolder = "RootFolder";
		/// <summary>
		/// Tags to use to pick a string
		/// </summary>
		public const string FillString = "FillString";
		/// <summary>
		/// How we save the result file
		/// </summary>
		public const string FileNaming = "FileNaming";
		/// <summary>
		/// What to do with invalid naming.
		/// </summary>
		public const string InvalidNameHandler = "InvalidNameHandler";
		/// <summary>
		/// Exporters Method name
		/// </summary>
		public const string Method = "Method";
		/// <summary>
		/// What to pick with PickControls code
		/// </summary>
		public const string PickString = "PickString";
		/// <summary>
		/// What to do with a file in One File mode with fileaction
		/// </summary>
		public const string SingleFileAction = "SingleFileAction";
		/// <summary>
		/// What to ask - filesingle, folder or both
		/// </summary>
		public const string SingleFileAsk = "SingleFileAsk";
		/// <summary>
		/// Single file naming seletor
		/// </summary>
		public const string SingleFileMethod = "SingleFileMethod";
		/// <summary>
		/// Single Exported file name
		/// </summary>
		public const string SingleFileName = "SingleFileName";
		/// <summary>
		/// Zip.
		/// </summary>
		public const string Zip = "Zip";
		/// <summary>
		/// Zipping is advanced or not
		/// </summary>
		public const string ZipAdv = "ZipAdv";
		/// <summary>
		/// Ask for a zippping after exporting
		/// </summary>
		public const string ZipAsk = "ZipAsk";
		/// <summary>
		/// ZIP file name
		/// </summary>
		public const string ZipFile = "ZipFile";
		/// <summary>
		/// ZIP compression level
		/// </summary>
		public const string ZipLevel = "ZipLevel";
		/// <summary>
		/// Zip password
		/// </summary>
		public const string ZipPasswd = "ZipPasswd";
		/// <summary>
		/// Do we need to to password protect zip.
		/// </summary>
		public const string ZipProtect = "ZipProtect";
		/// <summary>
		/// Add suffix to the file name
		/// </summary>
		public const string ADDSUFFIX = "AddSuffix";
		/// <summary>
		/// Advanced Exporting mode
		/// </summary>
		public const string ADVANCED = "Advanced";
		/// <summary>
		/// All in One File mode
		/// </summary>
		public const string ALLINONE = "AllInOne";
		/// <summary>
		/// 'Append' tag string
		/// </summary>
		public const string APPEND = "Append";
		/// <summary>
		/// Append content to appends variation
		/// </summary>
		public const string APPENDCONTENT = "AppendContent";
		/// <summary>
		/// 'Ask' tag string.
		/// </summary>
		public const string ASK = "Ask";
		/// <summary>
		/// Fill file name methods/string.
		/// </summary>
		public const string FILL = "Fill";
		/// <summary>
		/// Individual Exporting Mode
		/// </summary>
		public const string INDIVIDUAL = "Individual";
		/// <summary>
		/// Overwrite.
		/// </summary>
		public const string OVERWRITE = "Overwrite";
		/// <summary>
		/// Simple Exporting Mode
		/// </summary>
		public const string PREDEFINED = "Predefined";
		/// <summary>
		/// Exporting Wizard Mode
		/// </summary>
		public const string WIZARD = "Wizard";
		/// <summary>
		/// Source
		/// </summary>
		public const string SOURCE = "Source";
		/// <summary>
		/// Subject
		/// </summary>
		public const string SUBJECT = "Subject";
		/// <summary>
		/// Tags pick mode.
		/// </summary>
		public const string CUSTOM = "Custom";
		/// <summary>
		/// True
		/// </summary>
		public const string TRUE = "True";
		/// <summary>
		/// False
		/// </summary>
		public const string FALSE = "False";
		/// <summary>
		/// None.
		/// </summary>
		public const string NONE = "None";
		/// <summary>
		/// Low.
		/// </summary>
		public const string LOW = "Low";
		/// <summary>
		/// Normal.
		/// </summary>
		public const string NORMAL = "Normal";
		/// <summary>
		/// Medium.
		/// </summary>
		public const string MEDIUM = "Medium";
		/// <summary>
		/// High.
		/// </summary>
		public const string HIGH = "High";
		/// <summary>
		/// Ansi.
		/// </summary>
		public const string Ansi = "Ansi";
		/// <summary>
		/// Unicode.
		/// </summary>
		public const string Unicode = "Unicode";
		/// <summary>
		/// UTF-8.
		/// </summary>
		public const string Utf8 = "UTF-8";
		/// <summary>
		/// From.
		/// </summary>
		public const string From = "From";
		/// <summary>
		/// Name.
		/// </summary>
		public const string Name = "Name";
		/// <summary>
		/// Email.
		/// </summary>
		public const string Email = "Email";
		/// <summary>
		/// Name[Email].
		/// </summary>
		public const string NameEmail = "Name[Email]";
		/// <summary>
		/// To.
		/// </summary>
		public const string To = "To";
		/// <summary>
		/// Importance
		/// </summary>
		public const string Importance = "Importance";
		/// <summary>
		/// Subject.
		/// </summary>
		public const string Subject = "Subject";
		/// <summary>
		/// Increment (counter).
		/// </summary>
		public const string Increment = "Increment";
		/// <summary>
		/// Sent date/time.
		/// </summary>
		public const string Sent = "Sent";
		/// <summary>
		/// Received date/time.
		/// </summary>
		public const string Received = "Received";
		/// <summary>
		/// Exported (use exporter's date/time value, whatever it is).
		/// </summary>
		public const string Exported = "Exported";
		/// <summary>
		/// Filename.
		/// </summary>
		public const string Filename = "Filename";
		/// <summary>
		/// Format.
		/// </summary>
		public const string Format = "Format";
		/// <summary>
		/// AsFolder.
		/// </summary>
		public const string AsFolder = "AsFolder";
		/// <summary>
		/// AsFile.
		/// </summary>
		public const string AsFile = "AsFile";
		/// <summary>
		/// TO.
		/// </summary>
		public const string TO = "TO";
		/// <summary>
		/// CC.
		/// </summary>
		public const string CC = "CC";
		/// <summary>
		/// BCC.
		/// </summary>
		public const string BCC = "BCC";
		/// <summary>
		/// Source (original message) info.
		/// </summary>
		public const string Source = "Source";
		/// <summary>
		/// Internal Stored Folder.
		/// </summary>
		public const string Internal = "Internal";
	}
}

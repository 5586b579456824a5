namespace Zaltenor.Export
{
	/// <summary>
	/// What is done with a mail's attachments (the Attachments profile setting).
	/// </summary>
	public enum ExportAttachmentAction
	{
		/// <summary>Not exported.</summary>
		None,
		/// <summary>Saved beside the exported file.</summary>
		InSameFolder,
		/// <summary>Saved in the folder "&lt;exported name&gt;.attachments" beside the exported file.</summary>
		InSubFolder,
		/// <summary>Embedded as files into the exported PDF (saved beside other formats).</summary>
		Embed,
		/// <summary>Converted to PDF pages appended to the exported PDF (saved beside other formats).</summary>
		ConvertInclude
	}
}

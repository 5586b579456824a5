namespace Zaltenor.Export
{
	/// <summary>
	/// How an exported file is named (the FileNaming method property): after its source file,
	/// after the mail's subject, or by the tag template of the PickString property.
	/// </summary>
	public enum FileNaming
	{
		Source,
		Subject,
		Custom
	}
}

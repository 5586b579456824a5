namespace Zaltenor.Mail
{
	/// <summary>
	/// Kind of a message body. Each kind has two spellings in the callers, with one value.
	/// </summary>
	public enum BodyType
	{
		Plain = 0,
		PlainText = Plain,
		Html = 1,
		HTMLBody = Html,
		Rtf = 2,
		RtfBody = Rtf
	}
}

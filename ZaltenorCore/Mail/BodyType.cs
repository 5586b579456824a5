namespace Zaltenor.Mail
{
	/// <summary>
	/// Kind of a message body. Html and Rtf have two spellings in the callers, each with one value.
	/// </summary>
	public enum BodyType
	{
		Plain = 0,
		Html = 1,
		HTMLBody = Html,
		Rtf = 2,
		RtfBody = Rtf
	}
}

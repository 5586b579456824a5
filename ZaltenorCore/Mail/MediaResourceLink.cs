namespace Zaltenor.Mail
{
	/// <summary>
	/// A link to a media resource of a mail. The viewer only names the type (an alias in MainForm);
	/// no member is called.
	/// </summary>
	public class MediaResourceLink
	{
	}
}

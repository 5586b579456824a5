using Zaltenor.Mail;
using Zaltenor.MailDex.Lib.Messaging;

namespace Zaltenor.MV.Mail
{
	/// <summary>
	/// Headers of the mail list from MailDex messages.
	/// </summary>
	public static class MessageToMailHeader
	{
		/// <summary>The header of a message read from path (a mail file or a container).</summary>
		public static MailHeader Wrap(Message message, string path)
		{
			return new MailHeader(message, path);
		}
	}
}

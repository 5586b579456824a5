using Zaltenor.Mail;
using Zaltenor.MailDex.Lib.Messaging;

namespace Zaltenor.MV.Mail
{
	/// <summary>
	/// A mail of the viewer as an IMailItem: a message read by a MailDex reader from path, or the
	/// mail behind a header (read from its file when body or attachments are first asked for).
	/// </summary>
	public class MessageMailItem : MailItem
	{
		public MessageMailItem(Message message, string path)
			: base(message, path)
		{
		}

		public MessageMailItem(MailHeader header)
			: base(header)
		{
		}
	}
}

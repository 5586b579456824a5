using System;

namespace Zaltenor.Mail
{
	/// <summary>
	/// A whole message: header, body and attachments.
	/// </summary>
	public interface IMailItem : IDisposable
	{
		MailHeader Header { get; }

		int AttachmentCount { get; }
		string GetAttachmentFileName(int index);
		void SaveAttachment(int index, string path);

		BodyType BodyType { get; }
		/// <summary>The body in its own form: HTML, plain text or RTF (see BodyType).</summary>
		string Body { get; }
		/// <summary>The body as plain text, whatever its form.</summary>
		string BodyAsPlainText { get; }
		/// <summary>The message's internet headers, one per line.</summary>
		string TransportHeader { get; }
		/// <summary>Writes Body to path (HTML with its inline images beside it).</summary>
		void SaveBody(string path);
	}
}

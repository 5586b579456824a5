using System;
using System.Collections.Generic;
using System.IO;
using MimeKit;
using Zaltenor.Mail;

namespace Zaltenor.MailDex.Lib.Messaging
{
	/// <summary>
	/// One message as a reader gives it. A headers-only read fills the header part (addresses,
	/// subject, UTC times, size, has-attachments, where it is); a full read adds bodies, transport
	/// headers and attachments.
	/// </summary>
	public class Message
	{
		/// <summary>Folder inside the container, "/"-separated; "/" for a single mail file.</summary>
		public string FolderPath { get; internal set; } = "/";
		/// <summary>
		/// Id for IReader.ReadMessage: "" for a single mail file, the byte offset of the "From " line
		/// in an MBOX, the path of the message in the extracted folder tree for PST/OST ("Top/Inbox/3.eml").
		/// </summary>
		public string EntryId { get; internal set; } = string.Empty;

		public string Subject { get; internal set; } = string.Empty;
		public MailAddress From { get; internal set; } = new MailAddress("", "");
		public MailAddresses To { get; } = new MailAddresses();
		public MailAddresses Cc { get; } = new MailAddresses();
		public MailAddresses Bcc { get; } = new MailAddresses();
		/// <summary>Sent time in UTC, null when the message has none.</summary>
		public DateTime? SentTime { get; internal set; }
		/// <summary>Delivery time in UTC, null when the message has none.</summary>
		public DateTime? ReceivedTime { get; internal set; }
		public long Size { get; internal set; }
		public bool HasAttachments { get; internal set; }

		/// <summary>True when only the header part was read.</summary>
		public bool HeadersOnly { get; internal set; }

		public string BodyHtml { get; internal set; }
		public string BodyText { get; internal set; }
		/// <summary>RTF body of an MSG (set when the MSG has one).</summary>
		public string BodyRtf { get; internal set; }
		/// <summary>The message's internet headers, one "Name: value" a line.</summary>
		public string TransportHeaders { get; internal set; }
		/// <summary>Attachments, inline images of the HTML body included (IsInline).</summary>
		public List<MessageAttachment> Attachments { get; } = new List<MessageAttachment>();

		/// <summary>The body to show: HTML when there is one, else plain text, else RTF.</summary>
		public BodyType BodyType
		{
			get
			{
				if (!string.IsNullOrEmpty(BodyHtml))
					return BodyType.Html;
				if (string.IsNullOrEmpty(BodyText) && !string.IsNullOrEmpty(BodyRtf))
					return BodyType.Rtf;
				return BodyType.Plain;
			}
		}

		internal Func<MimeMessage> ToMime;

		/// <summary>Writes the (fully read) message to path as an EML file.</summary>
		public void SaveAsEml(string path)
		{
			if (HeadersOnly)
				throw new InvalidOperationException("Only the header of the message was read");
			using (var stream = File.Create(path))
				ToMime().WriteTo(stream);
		}
	}
}

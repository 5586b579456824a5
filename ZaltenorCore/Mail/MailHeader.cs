using System;
using System.IO;
using System.Linq;
using Zaltenor.MailDex.Lib.Messaging;

namespace Zaltenor.Mail
{
	/// <summary>
	/// The header of one message, as the mail list shows it. Times are kept in UTC; SubmitTime and
	/// DeliveryTime give them in local time (DateTime.MinValue when the message has none).
	/// </summary>
	public class MailHeader : MailLink
	{
		/// <summary>Header of a message read from path (a mail file or a container).</summary>
		public MailHeader(Message message, string path)
			: base(path, message.EntryId)
		{
			Subject = message.Subject ?? string.Empty;
			From = message.From ?? new MailAddress("", "");
			To = message.To;
			CC = message.Cc;
			BCC = message.Bcc;
			HasSubmitTime = message.SentTime.HasValue;
			SubmitTimeUTC = message.SentTime ?? DateTime.MinValue;
			HasDeliveryTime = message.ReceivedTime.HasValue;
			DeliveryTimeUTC = message.ReceivedTime ?? DateTime.MinValue;
			HasAttachments = message.HasAttachments;
			Size = message.Size;
			InternalPath = message.FolderPath;
		}

		public string Subject { get; }
		public MailAddress From { get; }
		public MailAddresses To { get; }
		public MailAddresses CC { get; }
		public MailAddresses BCC { get; }

		public bool HasSubmitTime { get; }
		public DateTime SubmitTimeUTC { get; }
		public DateTime SubmitTime { get { return HasSubmitTime ? SubmitTimeUTC.ToLocalTime() : DateTime.MinValue; } }

		public bool HasDeliveryTime { get; }
		public DateTime DeliveryTimeUTC { get; }
		public DateTime DeliveryTime { get { return HasDeliveryTime ? DeliveryTimeUTC.ToLocalTime() : DateTime.MinValue; } }

		public bool HasAttachments { get; }

		/// <summary>Size of the message in bytes.</summary>
		public long Size { get; }

		/// <summary>Folder inside the container, "/"-separated ("/" for a single mail file).</summary>
		public string InternalPath { get; }

		/// <summary>The file the message is read from (same as SourcePath).</summary>
		public string Filename { get { return SourcePath; } }

		/// <summary>
		/// A file name to save the message under: the subject made safe for a file name, with the
		/// extension of the form MailItem.CopyTo writes (the file's own for a single file, .eml else).
		/// </summary>
		public string FileNameForSaving
		{
			get
			{
				string name = new string(Subject.Select(c => Path.GetInvalidFileNameChars().Contains(c) ? '_' : c).ToArray()).Trim();
				if (name.Length > 100)
					name = name.Substring(0, 100);
				if (name.Length == 0)
					name = "message";
				string ext = Helper.IsMailContainer(SourceFormat) ? ".eml" : Path.GetExtension(SourcePath);
				return name + ext;
			}
		}
	}
}

/*
 * Turns a MimeKit MimeMessage or an MSG file into a Message. FromMime and FromMsg fill the same
 * fields: subject, size, addresses, times and the attachment flag. When headersOnly is set, both
 * stop there; otherwise they add the bodies, the transport headers and the attachments. Each
 * attachment gets a delegate that writes its content only when Save or GetBytes asks for it.
 * Message.ToMime is set lazily: a MIME message returns itself, while an MSG message is rebuilt by
 * ToMime from its own fields.
 */
using System;
using System.IO;
using System.Linq;
using MimeKit;
using MimeKit.Tnef;
using MimeKit.Utils;
using Zaltenor.Mail;
using Zaltenor.MailDex.Lib.Messaging;
using Storage = MsgReader.Outlook.Storage;
using RecipientType = MsgReader.Outlook.RecipientType;

namespace Zaltenor.MailDex.Lib.Readers
{
	/// <summary>
	/// Builds Message objects from MIME messages (MimeKit) and MSG files (MsgReader).
	/// </summary>
	internal static class MessageLoader
	{
		public static Message FromMime(MimeMessage mime, bool headersOnly, long size)
		{
			var m = new Message { Subject = mime.Subject ?? string.Empty, Size = size, HeadersOnly = headersOnly };
			// A message without a From mailbox falls back to the Sender header.
			MailboxAddress from = mime.From.Mailboxes.FirstOrDefault() ?? mime.Sender;
			if (from != null)
				m.From = new MailAddress(from.Name, from.Address);
			m.To.AddRange(mime.To.Mailboxes.Select(a => new MailAddress(a.Name, a.Address)));
			m.Cc.AddRange(mime.Cc.Mailboxes.Select(a => new MailAddress(a.Name, a.Address)));
			m.Bcc.AddRange(mime.Bcc.Mailboxes.Select(a => new MailAddress(a.Name, a.Address)));
			// MimeKit gives DateTimeOffset.MinValue when there is no Date header; SentTime then
			// stays unset.
			if (mime.Date != DateTimeOffset.MinValue)
				m.SentTime = mime.Date.UtcDateTime;
			// Without a Received header (a saved draft, or a PST message as readpst writes it) the
			// Date is the nearest to a delivery time the file holds.
			m.ReceivedTime = _ReceivedTime(mime) ?? m.SentTime;
			// Only real attachments count here, not the inline images that are added to
			// Attachments below.
			m.HasAttachments = mime.Attachments.Any();
			if (headersOnly)
				return m;

			m.BodyHtml = mime.HtmlBody;
			m.BodyText = mime.TextBody;
			m.TransportHeaders = string.Concat(mime.Headers.Select(h => h.Field + ": " + h.Value + "\r\n"));
			foreach (MimeEntity entity in mime.Attachments)
				m.Attachments.Add(_Attachment(entity, false));
			// Inline images are parts that are not attachments, not text, and carry a Content-Id,
			// which the HTML body refers to as "cid:...".
			foreach (MimePart part in mime.BodyParts.OfType<MimePart>().Where(p => !p.IsAttachment && !(p is TextPart) && !string.IsNullOrEmpty(p.ContentId)))
				m.Attachments.Add(_Attachment(part, true));
			// The parsed message itself serves as the MIME form, so nothing is rebuilt.
			m.ToMime = () => mime;
			return m;
		}

		/// <summary>The date of the newest Received header (the delivery), in UTC.</summary>
		private static DateTime? _ReceivedTime(MimeMessage mime)
		{
			// The indexer yields a single Received header, read as the delivery; each hop adds its
			// Received header on top, so the first one holds the delivery time.
			string received = mime.Headers[HeaderId.Received];
			if (received == null)
				return null;
			// In a Received header the date follows the last ';', after the "from ... by ..."
			// part.
			int semicolon = received.LastIndexOf(';');
			if (semicolon >= 0 && DateUtils.TryParse(received.Substring(semicolon + 1).Trim(), out DateTimeOffset date))
				return date.UtcDateTime;
			return null;
		}

		private static MessageAttachment _Attachment(MimeEntity entity, bool inline)
		{
			if (entity is MessagePart mp)
			{
				// An attached message without a file name is named after its subject, or
				// "message", plus ".eml".
				string name = mp.ContentDisposition?.FileName ?? (mp.Message?.Subject ?? "message") + ".eml";
				return new MessageAttachment(name, mp.ContentType.MimeType, mp.ContentId, inline, s => mp.Message?.WriteTo(s));
			}

			var part = (MimePart)entity;
			// An unnamed TNEF part becomes "winmail.dat"; other unnamed parts use their
			// Content-Id, and MessageAttachment replaces a null or empty name with "attachment".
			string file = part.FileName ?? (part is TnefPart ? "winmail.dat" : part.ContentId);
			return new MessageAttachment(file, part.ContentType.MimeType, part.ContentId, inline, s => part.Content?.DecodeTo(s));
		}

		public static Message FromMsg(string path, bool headersOnly)
		{
			// The storage is disposed when FromMsg returns, so every attachment's content is
			// copied into a byte array before that.
			using (var msg = new Storage.Message(path, FileAccess.Read))
			{
				var m = new Message { Subject = msg.Subject ?? string.Empty, Size = new FileInfo(path).Length, HeadersOnly = headersOnly };
				if (msg.Sender != null)
					m.From = new MailAddress(msg.Sender.DisplayName, msg.Sender.Email);
				foreach (Storage.Recipient r in msg.Recipients)
				{
					var address = new MailAddress(r.DisplayName, r.Email);
					// Any recipient type other than Cc or Bcc is put in To.
					if (r.Type == RecipientType.Cc)
						m.Cc.Add(address);
					else if (r.Type == RecipientType.Bcc)
						m.Bcc.Add(address);
					else
						m.To.Add(address);
				}
				m.SentTime = msg.SentOn?.UtcDateTime;
				m.ReceivedTime = msg.ReceivedOn?.UtcDateTime;
				// The same inline test as the attachments below, so inline images do not set
				// HasAttachments.
				m.HasAttachments = msg.Attachments.Any(a => !_IsInline(a));
				if (headersOnly)
					return m;

				m.BodyHtml = msg.BodyHtml;
				m.BodyText = msg.BodyText;
				m.BodyRtf = msg.BodyRtf;
				m.TransportHeaders = msg.TransportMessageHeaders;
				foreach (object item in msg.Attachments)
				{
					if (item is Storage.Attachment a)
					{
						// Content is taken while the storage is open; the delegate only writes the
						// copied bytes.
						byte[] data = a.Data ?? new byte[0];
						m.Attachments.Add(new MessageAttachment(a.FileName, a.MimeType, a.ContentId, _IsInline(a), s => s.Write(data, 0, data.Length)));
					}
					else if (item is Storage.Message embedded)
					{
						// An embedded message is saved as a .msg file; it has no Content-Id and is
						// never inline.
						var stream = new MemoryStream();
						embedded.Save(stream);
						byte[] data = stream.ToArray();
						m.Attachments.Add(new MessageAttachment((embedded.Subject ?? "message") + ".msg", "application/vnd.ms-outlook", null, false,
							s => s.Write(data, 0, data.Length)));
					}
				}
				// The MIME form is built only on demand, from the Message's fields.
				m.ToMime = () => ToMime(m);
				return m;
			}
		}

		private static bool _IsInline(object attachment)
		{
			// An attachment counts as inline only with a Content-Id, because that is the only way
			// the HTML body can refer to it.
			return attachment is Storage.Attachment a && a.IsInline && !string.IsNullOrEmpty(a.ContentId);
		}

		/// <summary>A MIME message made of a Message's fields, bodies and attachments.</summary>
		public static MimeMessage ToMime(Message m)
		{
			var mime = new MimeMessage { Subject = m.Subject };
			_AddMailboxes(mime.From, new[] { m.From });
			_AddMailboxes(mime.To, m.To);
			_AddMailboxes(mime.Cc, m.Cc);
			_AddMailboxes(mime.Bcc, m.Bcc);
			if (m.SentTime.HasValue)
				mime.Date = new DateTimeOffset(m.SentTime.Value, TimeSpan.Zero);

			var builder = new BodyBuilder { HtmlBody = m.BodyHtml, TextBody = m.BodyText };
			// With an RTF body, its text converted from RTF replaces BodyText in the MIME form.
			if (m.BodyType == BodyType.Rtf)
				builder.TextBody = BodyConverter.RtfToText(m.BodyRtf);
			foreach (MessageAttachment a in m.Attachments)
			{
				// Inline attachments go to LinkedResources and keep their Content-Id so "cid:"
				// links still match; all others become plain attachments. GetBytes runs the
				// attachment's writer.
				MimeEntity entity = (a.IsInline ? builder.LinkedResources : builder.Attachments).Add(a.FileName, a.GetBytes(), ContentType.Parse(a.ContentType));
				if (a.IsInline)
					entity.ContentId = a.ContentId;
			}
			mime.Body = builder.ToMessageBody();
			return mime;
		}

		private static void _AddMailboxes(InternetAddressList list, System.Collections.Generic.IEnumerable<MailAddress> addresses)
		{
			// Addresses without '@' are left out of the MIME headers.
			foreach (MailAddress a in addresses.Where(a => a.Address.Contains("@")))
				list.Add(new MailboxAddress(a.Name, a.Address));
		}
	}
}

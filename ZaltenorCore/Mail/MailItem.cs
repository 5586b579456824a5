using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Zaltenor.MailDex.Lib.Messaging;
using Zaltenor.MailDex.Lib.Readers;
using Zaltenor.SmartFormats.Converters;

namespace Zaltenor.Mail
{
	/// <summary>
	/// A whole message behind a header. Built from a header alone, the message is read from its
	/// file (ReaderFactory, by entry id) the first time body or attachments are asked for.
	/// Attachments are the message's files; inline images of an HTML body are not counted.
	/// </summary>
	public class MailItem : IMailItem
	{
		private Message _message;
		private List<MessageAttachment> _files;

		public MailItem(MailHeader header)
		{
			Header = header;
		}

		/// <summary>A message read from path; a headers-only message is read again in full when needed.</summary>
		public MailItem(Message message, string path)
		{
			Header = new MailHeader(message, path);
			if (!message.HeadersOnly)
				_message = message;
		}

		public MailHeader Header { get; }

		/// <summary>The full message.</summary>
		protected Message Message
		{
			get
			{
				if (_message == null)
					_message = _Read();
				return _message;
			}
		}

		private Message _Read()
		{
			using (IReader reader = ReaderFactory.GetReader(Header.SourcePath))
			{
				if (reader == null)
					throw new NotSupportedException("Not a mail file: " + Header.SourcePath);
				Message message = reader.ReadMessage(Header.EntryId);
				if (message == null)
					throw new FileNotFoundException("No message '" + Header.EntryId + "' in " + Header.SourcePath, Header.SourcePath);
				return message;
			}
		}

		private List<MessageAttachment> _Files
		{
			get
			{
				if (_files == null)
					_files = Message.Attachments.Where(a => !a.IsInline).ToList();
				return _files;
			}
		}

		public int AttachmentCount
		{
			get { return _Files.Count; }
		}

		public string GetAttachmentFileName(int index)
		{
			return _Files[index].FileName;
		}

		public void SaveAttachment(int index, string path)
		{
			_Files[index].Save(path);
		}

		public BodyType BodyType
		{
			get { return Message.BodyType; }
		}

		public string Body
		{
			get
			{
				switch (BodyType)
				{
					case BodyType.Html: return Message.BodyHtml;
					case BodyType.Rtf: return Message.BodyRtf;
					default: return Message.BodyText ?? string.Empty;
				}
			}
		}

		public string BodyAsPlainText
		{
			get
			{
				if (!string.IsNullOrEmpty(Message.BodyText))
					return Message.BodyText;
				switch (BodyType)
				{
					case BodyType.Html: return new Html2Txt().Convert(Message.BodyHtml);
					case BodyType.Rtf: return BodyConverter.RtfToText(Message.BodyRtf);
					default: return string.Empty;
				}
			}
		}

		public string TransportHeader
		{
			get { return Message.TransportHeaders ?? string.Empty; }
		}

		/// <summary>
		/// Writes Body to path: text and HTML as UTF-8, RTF as bytes. Images an HTML body refers to
		/// by "cid:" are saved beside it and the references point to those files.
		/// </summary>
		public void SaveBody(string path)
		{
			if (BodyType == BodyType.Rtf)
			{
				File.WriteAllText(path, Body, Encoding.GetEncoding(28591));
				return;
			}

			string body = Body;
			if (BodyType == BodyType.Html)
			{
				string dir = Path.GetDirectoryName(Path.GetFullPath(path));
				int n = 0;
				foreach (MessageAttachment a in Message.Attachments.Where(a => !string.IsNullOrEmpty(a.ContentId)))
				{
					string cid = "cid:" + a.ContentId;
					if (body.IndexOf(cid, StringComparison.OrdinalIgnoreCase) < 0)
						continue;
					string name = "inline" + (++n) + "_" + a.FileName;
					a.Save(Path.Combine(dir, name));
					body = body.Replace(cid, name);
				}
			}
			File.WriteAllText(path, body, new UTF8Encoding(true));
		}

		/// <summary>
		/// Writes the message to path: a copy of the file for a single mail file, else as EML.
		/// </summary>
		public void CopyTo(string path)
		{
			if (Helper.IsMailContainer(Header.SourceFormat))
				SaveToEML(path);
			else
				File.Copy(Header.SourcePath, path, true);
		}

		/// <summary>Writes the message to path as an EML (MIME) file.</summary>
		public void SaveToEML(string path)
		{
			Message.SaveAsEml(path);
		}

		/// <summary>Where the message is, file and entry id: one string per message (the viewer keys its windows by it).</summary>
		public override string ToString()
		{
			return Header.SourcePath + "|" + Header.EntryId;
		}

		public void Dispose()
		{
			_message = null;
			_files = null;
		}
	}
}

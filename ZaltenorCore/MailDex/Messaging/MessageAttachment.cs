using System;
using System.IO;
using System.Linq;

namespace Zaltenor.MailDex.Lib.Messaging
{
	/// <summary>
	/// One attachment of a fully read message.
	/// </summary>
	public class MessageAttachment
	{
		private readonly Action<Stream> _write;

		internal MessageAttachment(string fileName, string contentType, string contentId, bool inline, Action<Stream> write)
		{
			string name = string.Concat((fileName ?? string.Empty).Select(c => Path.GetInvalidFileNameChars().Contains(c) ? '_' : c)).Trim();
			FileName = name.Length > 0 ? name : "attachment";
			ContentType = string.IsNullOrEmpty(contentType) ? "application/octet-stream" : contentType;
			ContentId = contentId;
			IsInline = inline;
			_write = write;
		}

		/// <summary>File name, safe to use as one (never empty).</summary>
		public string FileName { get; }
		/// <summary>MIME type, such as "image/png".</summary>
		public string ContentType { get; }
		/// <summary>Content-Id an HTML body refers to ("cid:..."), or null.</summary>
		public string ContentId { get; }
		/// <summary>An image shown inside the HTML body rather than a file of the message.</summary>
		public bool IsInline { get; }

		/// <summary>Writes the attachment's content (decoded) to path.</summary>
		public void Save(string path)
		{
			using (var stream = File.Create(path))
				_write(stream);
		}

		internal byte[] GetBytes()
		{
			using (var stream = new MemoryStream())
			{
				_write(stream);
				return stream.ToArray();
			}
		}
	}
}

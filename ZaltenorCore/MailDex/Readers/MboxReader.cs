using System.Collections.Generic;
using System.Globalization;
using System.IO;
using MimeKit;
using Zaltenor.MailDex.Lib.Messaging;
using Zaltenor.MailDex.Lib.PST.Messaging;

namespace Zaltenor.MailDex.Lib.Readers
{
	/// <summary>
	/// An MBOX file (MimeKit's parser in mbox mode): one folder, the root. A message's entry id is the
	/// byte offset of its "From " line.
	/// </summary>
	internal class MboxReader : ReaderBase
	{
		public MboxReader(string path)
			: base(path)
		{
		}

		protected override IEnumerable<Message> ReadFolder(Folder folder, bool headersOnly)
		{
			if (folder.Path != "/")
				yield break;
			using (var stream = File.OpenRead(FilePath))
			{
				var parser = new MimeParser(stream, MimeFormat.Mbox);
				while (!closed && !parser.IsEndOfStream)
				{
					MimeMessage mime = parser.ParseMessage();
					long offset = parser.MboxMarkerOffset;
					yield return _Message(mime, headersOnly, offset, parser.Position - offset);
				}
			}
		}

		public override Message ReadMessage(string id)
		{
			if (!long.TryParse(id, NumberStyles.None, CultureInfo.InvariantCulture, out long offset))
				return null;
			using (var stream = File.OpenRead(FilePath))
			{
				if (offset >= stream.Length)
					return null;
				stream.Position = offset;
				var parser = new MimeParser(stream, MimeFormat.Mbox);
				MimeMessage mime = parser.ParseMessage();
				// The parser looks for the next "From " line: an id that is no message start finds another message.
				if (parser.MboxMarkerOffset != offset)
					return null;
				return _Message(mime, false, offset, parser.Position - offset);
			}
		}

		private Message _Message(MimeMessage mime, bool headersOnly, long offset, long size)
		{
			Message m = MessageLoader.FromMime(mime, headersOnly, size);
			m.EntryId = offset.ToString(CultureInfo.InvariantCulture);
			return m;
		}
	}
}

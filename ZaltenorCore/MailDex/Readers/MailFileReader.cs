using System.Collections.Generic;
using System.IO;
using MimeKit;
using Zaltenor.Mail;
using Zaltenor.MailDex.Lib.Messaging;
using Zaltenor.MailDex.Lib.PST.Messaging;

namespace Zaltenor.MailDex.Lib.Readers
{
	/// <summary>
	/// A file of one message: EML and MHT (MimeKit), MSG (MsgReader). The file is read anew at each read.
	/// </summary>
	internal class MailFileReader : ReaderBase
	{
		private readonly MailFileFormat _format;

		public MailFileReader(string path, MailFileFormat format)
			: base(path)
		{
			_format = format;
		}

		protected override IEnumerable<Message> ReadFolder(Folder folder, bool headersOnly)
		{
			if (folder.Path == "/")
				yield return _Load(headersOnly);
		}

		/// <summary>The file's message, whatever the id.</summary>
		public override Message ReadMessage(string id)
		{
			return _Load(false);
		}

		private Message _Load(bool headersOnly)
		{
			if (_format == MailFileFormat.MSG)
				return MessageLoader.FromMsg(FilePath, headersOnly);
			return MessageLoader.FromMime(MimeMessage.Load(FilePath), headersOnly, new FileInfo(FilePath).Length);
		}
	}
}

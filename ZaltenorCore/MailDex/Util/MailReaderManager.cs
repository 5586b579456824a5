using System;
using System.Collections.Generic;
using System.Linq;
using Zaltenor.MailDex.Lib.Messaging;
using Zaltenor.MailDex.Lib.PST.Messaging;
using Zaltenor.MailDex.Lib.Readers;

namespace Zaltenor.MailDex.Lib.Util
{
	/// <summary>
	/// Reads mail files by path, each call with its own reader: a folder got from GetFolder serves a
	/// later ReadMessages of the same file. ReleaseReaders drops what is kept for a file (the folder
	/// tree extracted from a PST/OST), before the file is deleted or changed.
	/// </summary>
	public class MailReaderManager
	{
		public static MailReaderManager Instance { get; } = new MailReaderManager();

		private MailReaderManager()
		{
		}

		private static IReader _Reader(string path)
		{
			return ReaderFactory.GetReader(path) ?? throw new NotSupportedException("Not a mail file: " + path);
		}

		public Folder GetFolder(string path, string folderPath)
		{
			using (IReader reader = _Reader(path))
				return reader.GetFolder(folderPath);
		}

		/// <summary>The messages of folder of the file at path, all read before returning.</summary>
		public List<Message> ReadMessages(string path, Folder folder, bool recursive, bool headersOnly)
		{
			using (IReader reader = _Reader(path))
				return reader.ReadMessages(folder, recursive, headersOnly).ToList();
		}

		public void ReleaseReaders(string path)
		{
			PstReader.ReleaseExtraction(path);
		}
	}
}

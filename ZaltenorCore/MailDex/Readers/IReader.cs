using System;
using System.Collections.Generic;
using Zaltenor.MailDex.Lib.Messaging;
using Zaltenor.MailDex.Lib.PST.Messaging;

namespace Zaltenor.MailDex.Lib.Readers
{
	/// <summary>
	/// Reads the folders and messages of one mail file. A single mail file (EML, MHT, MSG) has only
	/// the root folder with its one message.
	/// </summary>
	public interface IReader : IDisposable
	{
		string FilePath { get; }
		Folder RootFolder { get; }

		/// <summary>
		/// The folder at path ("/Inbox/Work"; "\" works as separator too). "", "/", "\" and a path of
		/// wildcards ("*?*") mean the root. Null when there is no such folder.
		/// </summary>
		Folder GetFolder(string path);

		/// <summary>
		/// The messages of folder (and of its subfolders when recursive), read while enumerated
		/// until Close; headers only or in full.
		/// </summary>
		IEnumerable<Message> ReadMessages(Folder folder, bool recursive, bool headersOnly);

		/// <summary>The message with this entry id, in full; null when there is none.</summary>
		Message ReadMessage(string id);

		/// <summary>Stops running enumerations.</summary>
		void Close();
	}
}

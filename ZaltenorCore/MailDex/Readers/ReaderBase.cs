/*
 * Gives the readers their shared folder handling. The root folder is built on first use through
 * the virtual BuildRoot, and GetFolder walks names down from it. ReadMessages yields the messages
 * of a folder, then those of each subfolder. Every step checks the closed flag, which Close and
 * Dispose set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Zaltenor.MailDex.Lib.Messaging;
using Zaltenor.MailDex.Lib.PST.Messaging;

namespace Zaltenor.MailDex.Lib.Readers
{
	/// <summary>
	/// Folder lookup, recursion and closing, common to the readers.
	/// </summary>
	internal abstract class ReaderBase : IReader
	{
		private Folder _root;
		/// <summary>
		/// Volatile, so that a Close from another thread is seen by running enumerations.
		/// </summary>
		protected volatile bool closed;

		protected ReaderBase(string path)
		{
			FilePath = path;
		}

		public string FilePath { get; }

		public Folder RootFolder
		{
			get
			{
				// Built once, on first access, without a lock.
				if (_root == null)
					_root = BuildRoot();
				return _root;
			}
		}

		/// <summary>The root folder alone, named after the file; the PST/OST reader adds its subfolders.</summary>
		protected virtual Folder BuildRoot()
		{
			return new Folder(Path.GetFileName(FilePath), "/");
		}

		/// <summary>The messages of this one folder.</summary>
		protected abstract IEnumerable<Message> ReadFolder(Folder folder, bool headersOnly);

		public abstract Message ReadMessage(string id);

		public Folder GetFolder(string path)
		{
			Folder folder = RootFolder;
			if (path == null)
				return folder;
			// Empty and wildcard-only segments are skipped, so "/Inbox//Work" means "/Inbox/Work"
			// and "*" means the root. Names match ignoring case, and the first match wins.
			foreach (string name in path.Split('/', '\\').Where(s => s.Trim('*', '?').Length > 0))
			{
				folder = folder.SubFolders.FirstOrDefault(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase));
				if (folder == null)
					return null;
			}
			return folder;
		}

		public IEnumerable<Message> ReadMessages(Folder folder, bool recursive, bool headersOnly)
		{
			// This check sits outside the iterator, so a null folder throws at the call rather
			// than at the first MoveNext.
			if (folder == null)
				throw new ArgumentNullException(nameof(folder));
			return _Read(folder, recursive, headersOnly);
		}

		private IEnumerable<Message> _Read(Folder folder, bool recursive, bool headersOnly)
		{
			foreach (Message m in ReadFolder(folder, headersOnly))
			{
				if (closed)
					yield break;
				yield return m;
			}
			if (recursive)
			{
				// Depth first: each subfolder's messages come with those of its own subfolders,
				// before the next sibling's.
				foreach (Message m in folder.SubFolders.SelectMany(f => _Read(f, true, headersOnly)))
				{
					if (closed)
						yield break;
					yield return m;
				}
			}
		}

		public void Close()
		{
			closed = true;
		}

		public void Dispose()
		{
			Close();
		}
	}
}

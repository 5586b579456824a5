using System;
using System.Collections.Generic;
using System.IO;
using Zaltenor.Mail;
using Zaltenor.Mail.Classes;
using Zaltenor.MailDex.Lib.Messaging;
using Zaltenor.MailDex.Lib.PST.Messaging;
using Zaltenor.MailDex.Lib.Readers;
using Zaltenor.Toys;

namespace Zaltenor.MV.Mail
{
	/// <summary>
	/// Reads the headers of mail files, container folders and mail links into a list, on the
	/// calling thread. A source that cannot be read (a deleted file, a folder no longer there) is
	/// traced and left out, so the list holds the mails that exist now.
	/// </summary>
	public static class MailManagerReplacementHelper
	{
		/// <summary>
		/// Paths are mail files or container paths ("file::folder|T"); a container file stands for
		/// all its messages.
		/// </summary>
		public static void CollectHeaders(IEnumerable<string> paths, ICollection<MailHeader> to)
		{
			foreach (string path in paths)
			{
				MailContainerPath cp;
				if (!MailContainerPath.TryParse(path, out cp))
					cp = new MailContainerPath(path, "/", Helper.IsMailContainer(path));

				_Read(cp.FilePath, reader =>
				{
					Folder folder = reader.GetFolder(cp.Folder);
					if (folder == null)
						throw new DirectoryNotFoundException("No folder '" + cp.Folder + "' in " + cp.FilePath);
					foreach (Message message in reader.ReadMessages(folder, cp.Recursively, true))
						to.Add(MessageToMailHeader.Wrap(message, reader.FilePath));
				});
			}
		}

		/// <summary>
		/// The mails the links point to, read again from their files; links into one container
		/// are read together.
		/// </summary>
		public static void CollectHeaders(IEnumerable<MailLink> links, ICollection<MailHeader> to)
		{
			CollectList sources = new CollectList();
			foreach (MailLink link in links)
				sources.Add(link);

			foreach (CollectPath source in sources)
			{
				if (source.LoadAll)
				{
					CollectHeaders(new string[] { source.Path }, to);
					continue;
				}

				_Read(MailContainerPath.Parse(source.Path).FilePath, reader =>
				{
					foreach (string id in source.Entries)
					{
						Message message = reader.ReadMessage(id);
						if (message != null)
							to.Add(MessageToMailHeader.Wrap(message, reader.FilePath));
					}
				});
			}
		}

		private static void _Read(string file, Action<IReader> read)
		{
			try
			{
				using (IReader reader = ReaderFactory.GetReader(file))
				{
					if (reader == null)
						throw new NotSupportedException("Not a mail file: " + file);
					read(reader);
				}
			}
			catch (Exception e)
			{
				Tracer.TraceException(e, file, false, ErrorLevel.Warning);
			}
		}
	}
}

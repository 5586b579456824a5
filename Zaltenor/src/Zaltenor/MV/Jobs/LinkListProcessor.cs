/*
 * Loads mails from a list of mail links. A link that parses as a container path is read through
 * HandleMailsST while currentPath holds it, so the ForEachHeader override can read only the
 * messages that link lists. Other links go to incomingFile, and containers are always processed.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Collections.Generic;
using System.ComponentModel;

using Zaltenor.Toys;
using Zaltenor.Mail;
using Zaltenor.Mail.Classes;
using Zaltenor.MailDex.Lib.Readers;
using static Zaltenor.Toys.DirHelper;

namespace Zaltenor.MV.Jobs
{
	class LinkListProcessor : OpenFolder
	{
		private ICollection<MailLink> linkList;
		/// <summary>
		/// Set only while HandleMailsST runs for a container link; null otherwise, so ForEachHeader
		/// falls back to the base behaviour.
		/// </summary>
		private CollectPath currentPath;

		/// <summary>
		/// Конструктор для значений по умолчанию
		/// </summary>
		public LinkListProcessor(ICollection<MailLink> links, bool recursive = true) : base(null, recursive)
		{
			linkList = links;
		}

		public override void Stop()
		{
		}

		public override bool Run(BackgroundWorker bgw)
		{
			bool result = true;
			stopWatch = Stopwatch.StartNew();

			bgWorker = bgw;
			begin = DateTime.Now;

			bgWorker.ReportProgress(0, Localizer.Action_EnumFiles_Name);
			var fileData = new DirHelper.WIN32_FIND_DATAW();
			
			fileData.dwReserved0 = linkList.Count;

			// The loop walks this CollectList copy rather than linkList, reading each entry as a
			// CollectPath with Path, LoadAll and Entries.
			var viewCopy = new CollectList();
			foreach (MailLink m in linkList)
				viewCopy.Add(m);

			foreach (CollectPath f in viewCopy)
			{
				if (MailContainerPath.TryParse(f.Path, out MailContainerPath mp))
				{
					// Set before the container is read and cleared right after, so no later entry
					// sees a stale link.
					currentPath = f;
					HandleMailsST(mp);
					currentPath = null;
				}
				else
				{
					incomingFile(f.Path, fileData);
				}
			}

			bgWorker.ReportProgress(100, "");

			return result;
		}

		/// <summary>
		/// Forces container files to be processed regardless of the base setting.
		/// </summary>
		protected override bool ProcessContainers => true;

		internal override void ForEachHeader(MailDex.Lib.Readers.IReader reader, HeaderAction action, bool recursive, string folder = "", bool headersOnly = true)
		{
			// For a container link with LoadAll false, each id in Entries is read as a message and
			// its header is passed to action with true. The recursive, folder and headersOnly
			// arguments are not used in this branch.
			if (currentPath != null && !currentPath.LoadAll)
			{
				
				foreach (string id in currentPath.Entries)
				{
					IMailItem item = null;
					item = new Mail.MessageMailItem(reader.ReadMessage(id), reader.FilePath);
					if (item != null)
					{
						MailHeader header = item.Header;
						action(header, true);
					}
					// Cancellation is checked after each message and skips the remaining entries.
					if (bgWorker != null && bgWorker.CancellationPending)
					{
						break;
					}
				}
			}
			else
				base.ForEachHeader(reader, action, recursive, folder, headersOnly);
		}
	}
}

/*
 * Loads mails from an explicit list of paths instead of scanning a folder. Entries that parse as
 * container paths are read through HandleMailsST, and other entries go to incomingFile one by one.
 */
using System;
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
	class FileListProcessor : OpenFolder
	{
		private ICollection<string> fileList;

		/// <summary>
		/// Конструктор для значений по умолчанию
		/// </summary>
		public FileListProcessor(System.Collections.Generic.ICollection<string> files) : base(null, false)
		{
			fileList = files;
		}

		/// <summary>
		/// Завершение работы
		/// </summary>
		public override void Stop()
		{
		}

		/// <summary>
		/// Поставить задчу на выполнение
		/// </summary>
		/// <param name="bgw">Бэкграунд ворк</param>
		/// <returns></returns>
		public override bool Run(BackgroundWorker bgw)
		{
			bool result = true;
			stopWatch = Stopwatch.StartNew();

			bgWorker = bgw;
			begin = DateTime.Now;

			bgWorker.ReportProgress(0, Localizer.Action_EnumFiles_Name);
			var fileData = new DirHelper.WIN32_FIND_DATAW();

			// The list size is passed as the count in the find data given with every file.
			fileData.dwReserved0 = fileList.Count;
			foreach (var f in fileList)
			{
				if (MailContainerPath.TryParse(f, out MailContainerPath mp))
				{
					// Only the named container level is read, never its subfolders.
					mp.Recursively = false;
					HandleMailsST(mp);
				}
				else
				{
					incomingFile(f, fileData);
				}
			}

			// Progress jumps to 100 once, after the whole list is handled.
			bgWorker.ReportProgress(100, "");

			return result;
		}

	}
}

using System;
using System.IO;
using System.Diagnostics;
using System.ComponentModel;

using Zaltenor.Toys;
using Zaltenor.Mail;

namespace Zaltenor.MV.Jobs
{
	/// <summary>
	/// Загрузка структурированной папки или файла с письмом. 
	/// </summary>
	public class OpenFolder : OpenFolderBase
	{
		private string path_;

        /// <summary>
        /// Конструктор для значений по умолчанию
        /// </summary>
        public OpenFolder(string path, bool recursively)
        {
			path_ = path;
			recursively_ = recursively;
			OpenAttachment = false;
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

			// A container path is opened with the constructor's recursion flag. A path that is
			// neither a container, a file nor a folder only reports the starting progress.
			if (MailContainerPath.TryParse(path_, out MailContainerPath mp))
			{
				mp.Recursively = recursively_;
				HandleMailsST(mp);
			}
			else if (File.Exists(path_) || Directory.Exists(path_))
			{
				bool isDirectory = false;
				try
				{
					FileAttributes attr = File.GetAttributes(path_);
					if ((attr & FileAttributes.Directory) != 0)
					{
						//Если папка - идем в ветку рекурсивного перебора файлов
						if (!String.IsNullOrEmpty(FirstFile) && !OpenAttachment && !OpenFromAnotherApp)
							incomingFileImpl(FirstFile, new DirHelper.WIN32_FIND_DATAW());
						
						// This is set before scanning, so it stays true even if the scan throws.
						isDirectory = true;
						dirScanner = new DirHelperMT();							
						// When the folder is opened from another application, the directory is not
						// scanned.
						if (!OpenFromAnotherApp)
							dirScanner.ScanDir(path_, incomingFile, recursively_, ProcessContainers);

						bgWorker.ReportProgress(100, "");
					}
				}
				catch (Exception ex)
				{
					// Errors are traced and make Run return false; nothing is rethrown.
					Tracer.TraceException(ex, "OpenFolder.Run", true, ErrorLevel.Error);
					result = false;
				}

				//Если это файл - загрузим структуру из него или полностью - по остоянию recursively, параметр
				if (!isDirectory && Helper.IsMailContainer(path_))
				{
					// The file is opened as a container from its root, using the same recursion
					// flag.
					HandleMailsST(new MailContainerPath(path_, @"\", recursively_));
				}
			}

			// A canceled run discards the headers collected so far.
			if(bgWorker.CancellationPending)
				headerList.Clear();

			bgWorker = null;
			return result;
		}
	}
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Zaltenor.Mail;
using Zaltenor.MV.Interfaces;
using Zaltenor.MV.Jobs;
using Zaltenor.Toys;

namespace Zaltenor.MV.Actions
{
	/// <summary>
	/// Opens paths given on the command line, by Open file or as an attached container. A lone
	/// folder or mail container (a file or "file::folder") is shown in the explorer tree, which
	/// lists its mails. Otherwise the mail list gets the mails of all the paths: mail files at
	/// once, folders and containers through a background job (containers whole). A lone mail file
	/// from the command line brings its folder's mails, that file first.
	/// </summary>
	public class ActionOpenPaths : Zaltenor.Toys.Action
	{
		private IList<string> _paths;

		/// <param name="handler">Takes mail items handed over by other programs; the viewer has none.</param>
		public ActionOpenPaths(IList<string> paths, IOpenFileFromWindowsHandler handler)
			: base(Localizer.Action_OpenFolder_Name, Localizer.Action_OpenFolder_Description)
		{
			_paths = paths;
		}

		public bool OpenFromCommandLine { get; set; }

		/// <summary>The path is an attachment saved to a temp folder: it is not shown in the explorer.</summary>
		public bool OpenAttachment { get; set; }

		protected override void DoWork()
		{
			List<string> files = new List<string>();
			List<string> folders = new List<string>();
			foreach (string path in _paths)
			{
				MailContainerPath cp;
				string file = MailContainerPath.TryParse(path, out cp) ? cp.FilePath : path;
				if (Directory.Exists(file) || Helper.IsMailContainer(file) && File.Exists(file))
					folders.Add(path);
				else if (Helper.IsMailFile(file, true))
					files.Add(Path.GetFullPath(file));
				else
					NotifyBox.ShowError(Localizer.Action_EnumMails_LoadErr + Environment.NewLine + path);
			}

			if (folders.Count == 1 && files.Count == 0 && !OpenAttachment)
			{
				AppContext.Viewer.SetExplorerFolderPosition(folders[0], true);
				return;
			}

			IMailTable list = AppContext.Viewer.MailList;
			list.Clear();
			if (folders.Count == 0 && files.Count == 1 && OpenFromCommandLine)
			{
				AppContext.Viewer.ScheduleJob(new OpenFolder(Path.GetDirectoryName(files[0]), AppContext.Settings.RecursiveFolderReading) { FirstFile = files[0] });
				return;
			}

			if (files.Count > 0)
				new ActionEnumMails(files, list).Run();

			if (folders.Count > 0)
			{
				// Containers alone are read whole; with folders the recursion setting counts.
				bool recursive = AppContext.Settings.RecursiveFolderReading || !folders.Any(Directory.Exists);
				AppContext.Viewer.ScheduleJob(new OpenFolders(folders, recursive) { OpenAttachment = OpenAttachment });
			}
		}
	}
}

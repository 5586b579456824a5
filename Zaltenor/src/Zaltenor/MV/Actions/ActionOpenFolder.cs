/*
 * Opens a path and loads the mails it holds into the viewer's mail list. DoWork tells apart a PST
 * container path (possibly followed by a mail id), a directory and a file with a PST extension.
 * The first and last go straight to ActionEnumMails, while a directory is first walked by
 * ActionEnumFiles and its result passed on. The static _firstEnumerate flag is shared by all
 * instances, so only the first run that gets past the attribute check follows the LoadPSTAtStartUp
 * setting.
 */
using System;
using System.IO;

using Zaltenor.Mail;
using Zaltenor.Toys;

namespace Zaltenor.MV.Actions
{
    public class ActionOpenFolder : Zaltenor.Toys.Action
    {
        // ----------------------------------------------------------------------

        private string _path;
        private bool _recursively;
        private static string[] _pstSeps = new string[] { "*?*" };	// this string can't be a path
        private string _showFile = null;
        /// <summary>
        /// Cleared at the end of every DoWork that does not return early, after which later opens
        /// ignore LoadPSTAtStartUp.
        /// </summary>
        private static bool _firstEnumerate = true;

		///<note tag=L. >Список, куда будут засовываться найденные мессаге</note>
		///<remarks tag = L.>Ленивая иниализация в Viewer'е</remarks>
		private IMailTable _to = AppContext.Viewer.MailList;

        // ----------------------------------------------------------------------

        public ActionOpenFolder(string path, bool recursively)
            : base(Localizer.Action_OpenFolder_Name, Localizer.Action_OpenFolder_Description)
        {
            _path = path;
            _recursively = recursively;
        }

        // ----------------------------------------------------------------------

        ~ActionOpenFolder()
        {
        }

        // ----------------------------------------------------------------------

        public string ShowFile
        {
            // Optional file path that _OpenFolder swaps to the front of the enumerated list; null
            // or empty leaves the order alone.
            get { return _showFile; }
            set { _showFile = value; }
        }

        // ----------------------------------------------------------------------

        protected override void DoWork()
        {
            Tracer.TraceDebug(_path);
            // FIRST simple solution of pst location detection

            MailContainerPath newPath;
            if (MailContainerPath.TryParse(_path, out newPath))
            {
                // _path contains PST container (may be followed by mail id)
                newPath.Recursively = _recursively;
                _OpenPST(newPath);
                
            }
            else
            {
                System.IO.FileAttributes attrs;
                try
                {
					// A missing or unreadable path is traced as a warning and ends the action,
					// leaving _firstEnumerate unchanged.
					attrs = File.GetAttributes(_path);
                }
				catch (Exception ex)
				{
					Tracer.TraceException(ex, true, ErrorLevel.Warning);
					return;
				}
				
				// A plain file without a PST extension falls through both branches, and nothing is
				// opened.
				if ((attrs & FileAttributes.Directory) != 0)
                {
                    // _path is a folder with email files
                    _OpenFolder(_path);
                }
                else if (Helper.GetFileTypeByExtension(_path) == MailFileFormat.Pst)
                {
                    // _path is a PST file
                    _OpenPST(new MailContainerPath(_path, "*?*", _recursively));
                }
            }
            _firstEnumerate = false;
        }

        // ----------------------------------------------------------------------

        private void _OpenPST(MailContainerPath path)
        {
            string[] paths = new string[] { path.ToString() };
            ActionEnumMails enumMails = new ActionEnumMails(paths, _to);
            enumMails.Run();
        }

        // ----------------------------------------------------------------------

        private void _OpenFolder(string path)
        {
            ActionEnumFiles enumFiles = new ActionEnumFiles(path, _recursively);
            // EnumeratePST is false on the first run when LoadPSTAtStartUp is off. Afterwards it
            // is true for recursive opens or when OpenPSTWithExplorerTree is off, so a
            // non-recursive open with that setting on skips PST files.
            if(_firstEnumerate && !AppContext.Settings.LoadPSTAtStartUp)
            {
                enumFiles.EnumeratePST = false;
            }
            else
            {
                enumFiles.EnumeratePST = _recursively || !AppContext.Settings.OpenPSTWithExplorerTree;
            }
            enumFiles.Run();
            
            // A cancelled file walk loads no mails at all.
            if (!enumFiles.Canceled)
            {
                // move file to show to front
                if (!string.IsNullOrEmpty(ShowFile) && enumFiles.Result.Count > 1)
                {
                    // This swaps rather than shifts: with Result ["a","b","c"] and ShowFile "c",
                    // pos is 2 and the list becomes ["c","b","a"]. A miss gives -1, and a match at
                    // 0 needs no change.
                    int pos = enumFiles.Result.FindIndex(s => s == ShowFile);
                    if (pos > 0)
                    {
                        string firstFile = enumFiles.Result[0];
                        enumFiles.Result[0] = enumFiles.Result[pos];
                        enumFiles.Result[pos] = firstFile;
                    }
                }

                ActionEnumMails enumMails = new ActionEnumMails(enumFiles.Result, _to);
                enumMails.Run();
            }            
        }
    }
}

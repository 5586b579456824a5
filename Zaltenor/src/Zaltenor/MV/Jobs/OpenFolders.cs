/*
 * Opens a list of paths fixed at construction, taking each as a container path expression, a
 * directory or a container file. Run first prepares the stopwatch and worker that the base
 * enumeration needs. It then gives each path to HandleMailsST or to a directory scan that calls
 * back into incomingFile, and releases the worker when done.
 */
using System.ComponentModel;
using Zaltenor.MV.Mail;
using Zaltenor.Toys;
using System.Collections.Generic;
using Zaltenor.Mail;
using System;
using static Zaltenor.Toys.DirHelper;
using System.Diagnostics;
using System.IO;

namespace Zaltenor.MV.Jobs
{
    public class OpenFolders:OpenFolderBase
    {
        private List<string> paths_;

        /// <summary>
        /// recursively_ applies to every path in the list.
        /// </summary>
        public OpenFolders(List<string> paths, bool recursively)
        {
            paths_ = paths;
            recursively_ = recursively;
            OpenAttachment = false;
        }
        
        /// <summary>
        /// Returns false if handling any directory threw; container errors are traced inside
        /// HandleMailsST and leave the result unchanged.
        /// </summary>
        public override bool Run(BackgroundWorker bgw)
        {
            bool result = true;

            // Both must be set before any enumeration: HandleMailsST returns at once without a
            // worker, and the header handlers use the stopwatch.
            stopWatch = Stopwatch.StartNew();
            bgWorker = bgw;
            begin = DateTime.Now;
            bgWorker.ReportProgress(0,Localizer.Action_EnumFiles_Name);

            foreach (var path in paths_)
            {
                MailContainerPath item;

                // Container path strings are handled directly and bypass the file-system checks
                // below.
                if (MailContainerPath.TryParse(path, out item))
                {
                    item.Recursively = recursively_;
                    HandleMailsST(item);
                    continue;
                }

                // Paths that exist as neither file nor directory are skipped silently.
                if (! (File.Exists(path) || Directory.Exists(path) ) )
                    continue;

                FileAttributes attributes;
                bool isDirectory = false;
                try
                {
                    attributes = File.GetAttributes(path);

                    if ((attributes & FileAttributes.Directory) != 0) // Directory
                    {

                        // FirstFile is processed before the scan so it comes first; incomingFile
                        // then skips it.
                        if (!string.IsNullOrEmpty(FirstFile) && !OpenAttachment && !OpenFromAnotherApp)
                        {
                            incomingFileImpl(FirstFile, new WIN32_FIND_DATAW());
                        }

                        isDirectory = true;
                        dirScanner = new DirHelperMT();

                        // When opened from another app no scan runs, yet the 100% report is still
                        // sent.
                        if (!OpenFromAnotherApp)
                        {
                            dirScanner.ScanDir(path, incomingFile, recursively_, ProcessContainers);
                        }

                        bgWorker.ReportProgress(100, "");
                    }
                }
                catch (Exception ex)
                {
                    Tracer.TraceException(ex, "OpenFolder.Run", true, ErrorLevel.Warning);
                    result = false;
                }

                // Also reached when reading attributes failed; an existing file that is not a
                // container gets no handling here.
                if (!isDirectory && Helper.IsMailContainer(path))
                {
                    HandleMailsST(new MailContainerPath(path, "\\", recursively_));
                }
            }

            // On cancellation, headers not yet handed off are dropped.
            if (bgWorker.CancellationPending)
            {
                this.headerList.Clear();
            }
            bgWorker = null;
            return result;
        }
    }
}

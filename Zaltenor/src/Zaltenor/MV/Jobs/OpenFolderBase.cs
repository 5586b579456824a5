/*
 * Enumerates mail for a background job and hands the resulting headers to the worker's progress
 * reports in batches. A derived job's Run sets bgWorker and stopWatch, then passes container paths
 * to HandleMailsST or feeds scanned files through incomingFile and incomingFileImpl. Single mail
 * files go to HandleFile and containers to ForEachHeader. Each header reaches HeaderEncountered or
 * incomingFileHandler, which add it to headerList and periodically hand the whole list to
 * ReportProgress, waiting until the receiver has emptied it. Derived jobs turn on filtering by
 * overriding IsSearchEnabled and ApplySearch, which decides for each message whether its header is
 * kept.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;

using Zaltenor.MailDex.Lib.Messaging;
using Zaltenor.MailDex.Lib.PST.Messaging;
using Zaltenor.MailDex.Lib.Readers;
using Zaltenor.MailDex.Lib.Util;

using Zaltenor.Toys;

using Zaltenor.Mail;
using Zaltenor.MV.Detail;
using Zaltenor.MV.Mail;

using log4net;
using static Zaltenor.Toys.DirHelper;

namespace Zaltenor.MV.Jobs
{
    public class OpenFolderBase : IJob
    {
        /// <summary>
        /// Milliseconds without a hand-off after which pending headers are flushed even between the
        /// count-based checkpoints.
        /// </summary>
        private const int EXCHANGE_TIMEOUT = 4000;


        private IReader _reader;

        /// <summary>
        /// Set by derived constructors; decides recursion for containers opened from scanned files.
        /// </summary>
        protected bool recursively_;
        protected DateTime begin = DateTime.MinValue;

        protected ManualResetEvent cancelEvent = new ManualResetEvent(false);

        /// <summary>
        /// fileCnt is the total read from the find data passed by the scanner; filesFound counts
        /// files that yielded a kept header.
        /// </summary>
        private int fileCnt, filesFound;
        /// <summary>
        /// Number of messages run through ApplySearch; the denominator of search progress text.
        /// </summary>
        private int filteredCnt;

        private int foundMessages;
        /// <summary>
        /// Reset to 0 by HandleMailsST; percentages derived from it fall back to 0 while it is 0.
        /// </summary>
        private int fCounter;

        /// <summary>
        /// Headers seen in the current HandleMailsST pass, kept or not; drives the every-20
        /// checkpoints.
        /// </summary>
        private int headerCounter;
        private int lastPerc;
        private List<string> files = new List<string>();

        private DateTime lastProgressTime = DateTime.Now;
        private DateTime lastProgressTimeSearch = DateTime.Now;

        /// <summary>
        /// Headers waiting for hand-off; it is replaced rather than cleared on each report, because
        /// the old instance goes to the receiver.
        /// </summary>
        internal List<MailHeader> headerList = new List<MailHeader>();

        protected bool HeadersOnly = true;

        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(typeof(OpenFolder));

        private const int progressSeconds = 1;
        private const int searchProgressSeconds = 1;

        protected BackgroundWorker bgWorker;

        internal DirHelperMT dirScanner;
        protected Stopwatch stopWatch;

        protected virtual int TotalEmails { get; set; }

        public bool OpenAttachment { get; set; }
        public bool OpenFromAnotherApp { get; set; }
        public string FirstFile { get; set; }
        public bool OpenFile { get; set; }

        protected virtual bool IsSearchEnabled => false;

        /// <summary>
        /// The default keeps every message; it is consulted only when IsSearchEnabled is true.
        /// </summary>
        protected virtual bool ApplySearch(MailHeader header, IMailItem item)
        {
            return true;
        }

        /// <summary>
        /// Asks a running directory scan to stop and closes the reader if one is held; each step is
        /// skipped when its object is null.
        /// </summary>
        public virtual void Stop()
        {
            if (dirScanner != null) dirScanner.go = false;
            if (_reader != null) _reader.Close();
        }

        /// <summary>
        /// Reads a single-message mail file and reports its header to action. Returns true when the
        /// header is kept: for any message when search is off, otherwise ApplySearch's verdict. A
        /// file with no messages returns false, and read errors, including Single throwing on
        /// several messages, are traced as warnings and return false.
        /// </summary>
        bool HandleFile(string fname, HeaderAction action)
        {
            bool found = false;
            try
            {
                // read all messages from file
                var folder = MailReaderManager.Instance.GetFolder(fname, "/");
                var messages = MailReaderManager.Instance.ReadMessages(fname, folder, false, true);
                if (messages.Any()) 
                {
                    var item = new MessageMailItem( messages.Single(), fname);
                    if (IsSearchEnabled)
                    {
                        bool result = ApplySearch(item.Header, item);
                        found = result;
                        action?.Invoke(item.Header, result);
                        filteredCnt++;
                    }
                    else
                    {
                        found = true;
                        action?.Invoke(item.Header, true);
                    }
                }
            }
            catch (Exception ex)
            {
                Tracer.TraceException(ex, "OpenFolder.HandleFile '" + fname + "'", false, ErrorLevel.Warning);
            }

            return found;
        }

        /// <summary>
        /// Reads the messages of one container folder, an empty folder name meaning the root, and
        /// passes each wrapped header with its search verdict to action. It stops quietly when the
        /// worker is cancelling. A reader failure is traced and ends the enumeration, keeping the
        /// headers already delivered.
        /// </summary>
        internal virtual void ForEachHeader(IReader reader, HeaderAction action, bool recursive, string folder = "", bool headersOnly = true)
        {
            try
            {
                Folder fld = null;

                if (string.IsNullOrEmpty(folder))
                    fld = reader.RootFolder;
                else
                    fld = reader.GetFolder(folder);

                var mList = reader.ReadMessages(fld, recursive, headersOnly);
                // Restarts the found count for this container.
                foundMessages = 0;
                foreach (var m in mList)
                {
                    if (bgWorker?.CancellationPending == true)
                        return;

                    var header = MessageToMailHeader.Wrap(m, reader.FilePath);

                    if (IsSearchEnabled)
                    {
                        var item = new MessageMailItem(header);
                        bool result = ApplySearch(header, item);
                        action.Invoke(header, result);
                        filteredCnt++;
                    }
                    else
                    {
                        action.Invoke(header, true);
                    }
                }
            }
            catch (System.Exception ex)
            {
                Tracer.TraceException(ex, "OpenFolder.ForEachHeader. folder=" + folder, false, ErrorLevel.Warning);
            }
        }

        /// <summary>
        /// Queues a header only when it is kept or search is off, and raises the found count only
        /// for kept ones. Flushes are tried on the first 19 headers and every 20th, or once
        /// stopWatch has run EXCHANGE_TIMEOUT ms, and each is throttled to one per progressSeconds.
        /// For example, header 40 flushes only if a second has passed since the last report, while
        /// header 41 flushes only if the stopwatch has reached 4000 ms.
        /// </summary>
        private void HeaderEncountered(MailHeader header, bool addToFound)
        {
            try
            {
                if (header != null && (IsSearchEnabled && addToFound || !IsSearchEnabled))
                {
                    headerList.Add(header);
                }

                if (addToFound)
                {
                    foundMessages++;
                }

                headerCounter++;
                
                // The guard keeps a zero fCounter from dividing; perc is then 0.
                int perc = fCounter != 0 ? headerCounter * 100 / fCounter : 0;
                if (headerCounter < 20 || headerCounter % 20 == 0)
                {
                    // The list is swapped out before ReportProgress so the worker fills a fresh
                    // one. The loop then waits until the progress receiver empties the handed-over
                    // list, so batches go out one at a time; a receiver that leaves it non-empty
                    // keeps this thread waiting.
                    if (headerList.Count > 0 && !bgWorker.CancellationPending && DateTime.Now - lastProgressTime > new TimeSpan(0, 0, progressSeconds))
                    {
                        var hList = headerList;
                        headerList = new List<MailHeader>();
                        bgWorker.ReportProgress(perc, hList);
                        lastProgressTime = DateTime.Now;
                        while (hList.Count != 0)
                            Thread.Sleep(10);
                    }

                    // The timeout stopwatch starts only after the first 20 headers, since those
                    // flush on count alone.
                    if (headerCounter == 20)
                        stopWatch.Start();

                    // Search mode also sends a text status with found and filtered counts, on its
                    // own one-second throttle.
                    if (IsSearchEnabled && DateTime.Now - lastProgressTimeSearch > new TimeSpan(0, 0, searchProgressSeconds) && headerCounter % 20 == 0)
                    {
                        bgWorker.ReportProgress(perc, GetProgressMessage(foundMessages, filteredCnt));
                        lastProgressTimeSearch = DateTime.Now;
                    }
                }
                else if (stopWatch.ElapsedMilliseconds >= EXCHANGE_TIMEOUT)
                {
                    // Reset here and restarted below, so the timeout measures time since this
                    // flush.
                    stopWatch.Reset();

                    if (!bgWorker.CancellationPending)
                    {
                        if (headerList.Count > 0 && DateTime.Now - lastProgressTime > new TimeSpan(0, 0, progressSeconds))
                        {
                            var hList = headerList;
                            headerList = new List<MailHeader>();
                            bgWorker.ReportProgress(perc, hList);
                            lastProgressTime = DateTime.Now;
                            while (hList.Count != 0)
                                Thread.Sleep(10);
                        }

                        if (IsSearchEnabled)
                        {
                            if (DateTime.Now - lastProgressTime > new TimeSpan(0, 0, progressSeconds))
                            {
                                bgWorker.ReportProgress(perc, GetProgressMessage(foundMessages, filteredCnt));
                                lastProgressTime = DateTime.Now;
                            }
                        }
                    }

                    stopWatch.Start();
                }
                else if (IsSearchEnabled)
                {
                    // In search mode the percentage is taken relative to the filtered count
                    // instead.
                    perc = filteredCnt != 0 ? headerCounter * 100 / filteredCnt : 0;

                    if (headerCounter % 20 == 0)
                    {
                        lastPerc = perc;

                        if (DateTime.Now - lastProgressTime > new TimeSpan(0, 0, progressSeconds))
                        {
                            bgWorker.ReportProgress(perc, GetProgressMessage(foundMessages, filteredCnt));
                            lastProgressTime = DateTime.Now;
                        }
                    }
                }
                else if (perc != lastPerc)
                {
                    lastPerc = perc;

                    if (DateTime.Now - lastProgressTime > new TimeSpan(0, 0, progressSeconds))
                    {
                        bgWorker.ReportProgress(perc, GetProgressMessage(headerCounter, fCounter));
                        lastProgressTime = DateTime.Now;
                    }
                }

            }
            catch (Exception ex)
            {
                // A failure while handling one header is traced and skipped, so enumeration goes
                // on.
                Tracer.TraceException(ex, "OpenFolder.HeaderEncountered", false, ErrorLevel.Warning);
            }
        }

        /// <summary>
        /// Default progress text; nMsg and nFiles fill the two placeholders in that order.
        /// </summary>
        protected virtual string GetProgressMessage(int nMsg, int nFiles)
        {
            return string.Format(Localizer.Action_EnumMails_Progress + ", {0} / {1}", nMsg, nFiles);
        }

        /// <summary>
        /// Passed to the directory scanner as whether to enter mail containers; SearchJob can turn
        /// it off.
        /// </summary>
        protected virtual bool ProcessContainers => true;

        /// <summary>
        /// Enumerates either the collected file list, when cont_path is null, or one container.
        /// Counters and the stopwatch are reset so each pass reports from zero, and the pass ends
        /// with a 100% report carrying empty text. Returns false only when no worker is set or
        /// cancellation is pending on entry; otherwise true, since read errors are traced rather
        /// than thrown.
        /// </summary>
        protected bool HandleMailsST(MailContainerPath cont_path)
        {
            Log.DebugFormat("Path: {0}", cont_path);
            if (this.bgWorker == null)
                return false;

            if (this.bgWorker.CancellationPending)
                return false;
            this.stopWatch.Reset();
            this.bgWorker.ReportProgress(0, Localizer.Action_EnumMails_Name);
            Log.DebugFormat("After ReportProgress");
            this.headerCounter = 0;
            this.lastPerc = 0;
            this.foundMessages = 0;
            this.fCounter = 0;
            bool result = true;
            try
            {
                HeaderAction action = new HeaderAction(this.HeaderEncountered);
                Log.DebugFormat("After handler declaration");

                if (cont_path == null) // сканирование папки
                {
                    // With an empty list it returns before the final 100% report.
                    this.TotalEmails = this.files.Count;
                    Log.DebugFormat("Inside if (cont_path == null)  Cnt: {0}", this.TotalEmails);
                    if (this.TotalEmails == 0)
                        return true;
                    
                    foreach (string fname in this.files)
                    {
                        this.HandleFile(fname, action);

                        if (this.bgWorker != null)
                        {
                            if (this.bgWorker.CancellationPending)
                                break;
                        }
                    }
                }
                else if (!this.bgWorker.CancellationPending)
                {
                    Log.DebugFormat("if (!bgWorker.CancellationPending) ");
                    try
                    {
                        // A null reader skips the container without an error.
                        using (var reader = ReaderFactory.GetReader(cont_path.FilePath))
                        {
                            if (reader != null)
                            {
                                Log.DebugFormat(" if (success && reader != null)");
                                if (reader != null && !this.bgWorker.CancellationPending)
                                    this.ForEachHeader(reader, action, cont_path.Recursively, cont_path.Folder, HeadersOnly);
                                reader.Close();
                                Log.DebugFormat("After ForEachHeader");
                            }

                        }

                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine( ex.StackTrace );
                        Zaltenor.Toys.Tracer.TraceException(ex, "OpenFolder.HandleMailsST_2", true, Zaltenor.Toys.ErrorLevel.Warning);
                    }
                }
                this.bgWorker.ReportProgress(100, "");
            }
            catch (Exception ex)
            {
                Zaltenor.Toys.Tracer.TraceException(ex, "OpenFolder.HandleMailsST_1", true, Zaltenor.Toys.ErrorLevel.Warning);
            }
            return result;
        }

        /// <summary>
        /// Returns the header of a one-message mail file, or null for an empty file. Single throws
        /// if the file holds no message or several, and this method does not catch it.
        /// </summary>
        public MailHeader MailHeaderFromFile(string filePath)
        {
            FileInfo fi = new FileInfo( filePath );
            if (fi.Length == 0 )
                return null;

            var folder = MailReaderManager.Instance.GetFolder(filePath, "/");
            var item = new MessageMailItem(MailReaderManager.Instance.ReadMessages(filePath, folder, false, true).Single(), filePath);
            return item.Header;
        }

        /// <summary>
        /// Scanner callback. The file named by FirstFile is skipped, compared ignoring case,
        /// because Run may already have processed it before the scan. The result is false once
        /// cancellation is pending.
        /// </summary>
        protected bool incomingFile(string path, WIN32_FIND_DATAW file)
        {
            if (bgWorker.CancellationPending)
                return false;

            if (!string.IsNullOrEmpty(FirstFile) && path.Equals(FirstFile, StringComparison.InvariantCultureIgnoreCase))
                return !bgWorker.CancellationPending;

            return incomingFileImpl(path, file);
        }

        /// <summary>
        /// Routes one file by the type derived from its extension, preferring the short 8.3 name
        /// when present. Single mail files go through HandleFile, containers through HandleMailsST
        /// with recursively_, and other files are ignored.
        /// </summary>
        protected bool incomingFileImpl(string path, WIN32_FIND_DATAW file)
        {
            if (bgWorker.CancellationPending)
                return false;

            // A default-constructed struct, as Run passes for FirstFile, yields 0 here.
            fileCnt = file.dwReserved0;

            var type = Helper.GetFileTypeByExtension(!string.IsNullOrEmpty(file.cAlternateFileName) ? file.cAlternateFileName : Path.GetFileName(path));

            if (Helper.IsMailButNotContainer(type))
            {
                // Counted up front so incomingFileHandler sees this file's number, then taken back
                // if the file produced no kept header.
                filesFound++;

                HeaderAction act = new HeaderAction(incomingFileHandler);
                if (!HandleFile(path, act))
                    filesFound--;

                // For example, 5 of 20 files gives 25. The guard keeps a fileCnt of 0 from
                // dividing.
                int perc = fileCnt > 0 ? filesFound * 100 / fileCnt : 0;
                
                if (DateTime.Now - lastProgressTimeSearch > new TimeSpan(0, 0, searchProgressSeconds))
                {
                    // Search progress shows found files against filtered messages; otherwise
                    // against the scanned total.
                    int nFiles = IsSearchEnabled ? filteredCnt : fileCnt;
                    bgWorker.ReportProgress(perc, string.Format(Localizer.Action_SearchMail_Progress, filesFound, nFiles));
                    lastProgressTimeSearch = DateTime.Now;
                }
            }
            else if (Helper.IsMailContainer(type))
            {
                var cont_path = new MailContainerPath(path, "\\", recursively_);
                HandleMailsST(cont_path);
            }

            return !bgWorker.CancellationPending;
        }

        /// <summary>
        /// Per-file counterpart of HeaderEncountered. It queues kept headers and flushes on the
        /// first found file, on every 10th, or after EXCHANGE_TIMEOUT ms, throttled to one report
        /// per second. Batches are reported at 0 percent.
        /// </summary>
        void incomingFileHandler(MailHeader header, bool addToFound)
        {
            if (header != null && (IsSearchEnabled && addToFound || !IsSearchEnabled))
            {
                headerList.Add(header);
            }

            if (filesFound == 1 || filesFound % 10 == 0 || stopWatch.ElapsedMilliseconds >= EXCHANGE_TIMEOUT)
            {
                stopWatch.Reset();

                if (!bgWorker.CancellationPending && DateTime.Now - lastProgressTime > new TimeSpan(0, 0, progressSeconds))
                {
                    var hList = headerList;
                    headerList = new List<MailHeader>();
                    bgWorker.ReportProgress(0, hList);

                    while (hList.Count != 0)
                        Thread.Sleep(10);

                    lastProgressTime = DateTime.Now;
                }

                stopWatch.Start();
            }
        }

        /// <summary>
        /// The base job does nothing; derived jobs override it to set bgWorker and stopWatch and
        /// drive enumeration.
        /// </summary>
        public virtual bool Run(BackgroundWorker bgWorker)
        {
            return true;
        }

    }

    /// <summary>
    /// Progress payload holding a count of enumerated mails.
    /// </summary>
    public class LimitedMailEnumerationProgressData
    {
        public int EnumeratedCount { get; set; }
    }

    public class EnumerationTotalObtainedData
    {
        public int TotalEmails { get; set; }
    }
}

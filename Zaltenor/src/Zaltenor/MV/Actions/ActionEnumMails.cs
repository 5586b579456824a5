/*
 * Fills a mail table with headers from up to three sources: headers given directly, mail links and
 * file paths. The links and paths are resolved by MailManagerReplacementHelper. DoWork clears the
 * table and wraps the filling in a Begin/Commit pair; if any source throws, it calls Rollback. The
 * action allows only one instance at a time and can be canceled. Its handlers report load progress
 * and load errors.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Zaltenor.Mail;

namespace Zaltenor.MV.Actions
{
    using Zaltenor.MV.Mail;
    using Zaltenor.Toys;
    using Localizer = Zaltenor.MV.Localizer;

    public class ActionEnumMails : Action
    {
        private MailLink[] _links;
        private MailHeader[] _headers;
        private ICollection<string> _files;
        private IMailTable _to;
        private bool _notifyIfError = true;

        public ActionEnumMails(MailLink[] links, IMailTable to)
            :
            base(Localizer.Action_EnumMails_Name)
        {
            this._links = links;
            _Init(to);
        }

        public ActionEnumMails(MailHeader[] headers, IMailTable to)
            :
            base(Localizer.Action_EnumMails_Name)
        {
            this._headers = headers;
            _Init(to);
        }

        public ActionEnumMails(ICollection<string> files, IMailTable to)
            :
            base(Localizer.Action_EnumMails_Name)
        {
            this._files = files;
            _Init(to);
        }

        /// <summary>
        /// Any of the three sources may be null. DoWork skips the null ones and handles the rest in
        /// this order: headers, links, files.
        /// </summary>
        public ActionEnumMails(MailLink[] links, MailHeader[] headers, string[] files, IMailTable to)
            :
            base(Localizer.Action_EnumMails_Name)
        {
            this._links = links;
            this._headers = headers;
            this._files = files;
            _Init(to);
        }

        ~ActionEnumMails()
        {
        }

        public bool NotifyIfError
        {
            get
            {
                return _notifyIfError;
            }
            set
            {
                _notifyIfError = value;
            }
        }

        private void _Init(IMailTable to)
        {
            this.OnlySingle = true;
            this.CanBeCanceled = true;
            this._to = to;
        }

        private void _manager_LoadFileException(object sender, ProgressExceptionEventArgs e)
        {
            Tracer.TraceException(e.Exception, false, ErrorLevel.Normal);
            if (_notifyIfError)
            {
                // When the exception text already names the path, the path is not added a second
                // time; otherwise it goes on its own line after the message.
                if (e.Exception.Message.Contains(e.Path))
                {
                    NotifyBox.ShowError(Localizer.Action_EnumMails_LoadErr + Environment.NewLine + e.Exception.Message);
                }
                else
                {
                    NotifyBox.ShowError(Localizer.Action_EnumMails_LoadErr + Environment.NewLine + e.Exception.Message + Environment.NewLine + e.Path);
                }
            }
        }

        private void _manager_LoadFileStep(object sender, ProgressStatusEventArgs e)
        {
            if (NeedToReport)
            {
                Progress.Total = e.Status.Total;
                Progress.Step = e.Status.Step;
                Progress.Text = Localizer.Action_EnumMails_Progress 
                    + " [" + Localizer.Action_EnumMails_ProgressElapsedTime + ": " + Progress.ElapsedTimeString 
                    + ", " + Localizer.Action_EnumMails_ProgressRemainingTime + ": " + Progress.RemainingTimeString + "] ...";
                // On each reported step, the rows added so far are committed and a new batch is
                // opened, so the table is committed in chunks rather than only at the end.
                _to.Commit();
                _to.Begin();
                if (!ReportProgress())
                {
                    e.Canceled = true;
                }
            }
        }

        protected override void DoWork()
        {
            // A cancel at this point returns before the table is cleared, so the table keeps what
            // it held before.
            if (!ReportProgress())
            {
                return;
            }
        
            _to.Clear();
            _to.Begin();
            
            try
            {
                if (_headers != null)
                {
                    foreach (MailHeader header in _headers)
                    {
                        _to.Add(header);
                    }
                }

                if (_links != null)
                {
                    MailManagerReplacementHelper.CollectHeaders(_links, _to);
                }
                if (_files != null)
                {
                    MailManagerReplacementHelper.CollectHeaders(_files, _to);
                }
                if (null != _files && 1 == _files.Count)
                {
                    string path = string.Empty;
                    // ICollection has no indexer, so the single path is read by taking the first
                    // element and leaving the loop.
                    foreach (string res in _files)
                    {
                        path = res;
                        break;
                    }
                    if (!string.IsNullOrEmpty(path))
                    {
                        MailContainerPath mailContPath = MailContainerPath.Parse(path);
                        if (null != mailContPath)
                        {
                            Helper.IsMailContainer(mailContPath.FilePath);
                        }
                    }
                }
                _to.Commit();
            } 
            catch
            {
                // The open batch is discarded, and the bare throw rethrows the exception with its
                // original stack.
                _to.Rollback();
                throw;
            }
        }
    }
}

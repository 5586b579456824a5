/*
 * Forwards a chosen set of mail headers as attachments of one new message. DoWork checks the count
 * and builds a subject. It first tries Redemption, but only when Outlook is the default client: a
 * draft is composed in the Drafts folder and displayed. If that throws, it falls back to Simple
 * MAPI, which saves each message to a temporary file and passes the files to SimpleMapi.Send. Both
 * paths walk _headers in order under a cancellable progress form, and each attachment comes from
 * one of the two _ProcessMail overloads.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Zaltenor.Toys;
using Zaltenor.Forms;
using Zaltenor.Mail;
using Redemption;

namespace Zaltenor.MV.Actions
{
    public class ActionForward : Zaltenor.Toys.Action
    {
        /// <summary>
        /// Headers to forward, stored from the constructor; DoWork reads its count and each
        /// forwarding path iterates it again in order.
        /// </summary>
        private System.Collections.Generic.IList<Zaltenor.Mail.MailHeader> _headers;

        // ----------------------------------------------------------------------

        public ActionForward(System.Collections.Generic.IList<Zaltenor.Mail.MailHeader> headers)
            : base(Localizer.Action_Forward_Name, Localizer.Action_Forward_Description)
        {
            _headers = headers;
        }

        // ----------------------------------------------------------------------

        protected override void DoWork()
        {
            // An empty list ends the action silently; more than 50 shows a warning and sends
            // nothing, so 50 is the largest accepted count.
            if (_headers.Count < 1)
                return;

            if (_headers.Count > 50)
            {
                NotifyBox.ShowWarning(Localizer.Action_Forward_MoreThan50);
                return;
            }

            string subject = "Messages: ";

            // One header with subject "Hi" gives "Messages: Hi"; three headers give "Messages: 3
            // messages".
            if (_headers.Count == 1)
                subject += _headers[0].Subject;
            else
                subject += _headers.Count + " messages";

            // Each holds the message of the exception from its own attempt, for the combined error
            // raised below.
            string firstError = string.Empty;
            string secondError = string.Empty;

            // 1-st attempt: try to use native MAPI library to forward messages
            try
            {
                if (ActionReply.IsDefaultClientOL())				// Redemption обрабатывает только OL как клиент по умолчанию
                {
                    // A normal return, including a cancel from the progress form, ends the action
                    // here, so Simple MAPI is tried only after an exception.
                    _ForwardByMAPI(subject);	// versions before OE+OL can't pass here, ..
                    return;						// ..because method Redemption.OutlookApp raises exception
                }									// redemption don't support OE as default client right now
            }
            catch (Exception ex)
            {
                Tracer.TraceException(ex);
                firstError = ex.Message;
            }

            // 2-nd attempt: try to use SimpleMAPI method to forward messages
            try
            {
                // Runs after a Redemption exception or when Outlook is not the default client;
                // only exceptions that escape this method set secondError.
                _ForwardBySimpleMAPI(subject);
            }
            catch (Exception ex)
            {
                Tracer.TraceException(ex);
                secondError = ex.Message;
            }

            // finally check errors and show them to user

            if (!string.IsNullOrEmpty(secondError))
            {
                // An error is raised when Simple MAPI, the last attempt, failed; the first message
                // stays empty when Outlook is not the default client.
                throw new ErrorException(
                        Localizer.Action_Forward_Error + Environment.NewLine +
                        "Redemption error: " + firstError + Environment.NewLine +
                        "SimpleMAPI error: " + secondError + Environment.NewLine
                        );
            }
        }

        // ----------------------------------------------------------------------

        private ProgressForm _CreateProgressForm()
        {
            ProgressForm form = new ProgressForm();
            form.Caption = Localizer.Action_Forward_Progress;
            // Both forwarding paths poll Canceled after each header, so cancelling stops before
            // the next message is prepared.
            form.CancelEnabled = true;
            return form;
        }

		// ----------------------------------------------------------------------

        private WaitForm _CreateWaitForm()
        {
            // Shown without progress while SimpleMapi.Send runs, and closed in a finally block.
            WaitForm form = new WaitForm();
            form.Caption = Localizer.Action_Forward_Send;
            return form;
        }

        // ----------------------------------------------------------------------

        private void _ForwardByMAPI(string subject)
        {
            RDOSession rdo = null;
            try
            {
                rdo = new RDOSessionClass();
                rdo.Logon(string.Empty, string.Empty, false, false, IntPtr.Zero, true);
            }
            catch (Exception ex)
            {
                // Any logon failure becomes a WarningException, which the first catch in DoWork
                // turns into a fall back to Simple MAPI.
                throw new WarningException("Unable to initialize mail system.\nMake sure you are logged on.\n", ex);
            }

            RDOMail emailMessage = null;

            ProgressForm progressForm = _CreateProgressForm();
            progressForm.Show();

            try
            {
                // A cancel returns null here, so Canceled is checked before emailMessage is used;
                // the early return still runs the finally block.
                emailMessage = _PrepareByMAPI(rdo, subject, progressForm);
                if (progressForm.Canceled)
                    return;

                // Opens the composed draft for the user instead of sending it.
                emailMessage.Display(false, null);
            }
            catch (Exception ex)
            {
                throw new WarningException("Unable to process mail attachments.\n", ex);
            }

            finally
            {
                // Runs on success, cancel and error alike: the form is closed, the session is
                // logged off only if it is logged on, and Context.ReleaseAllReferences is called
                // after the local references are cleared.
                progressForm.Close();

                if (rdo != null && rdo.LoggedOn)
                    rdo.Logoff();

                emailMessage = null;
                rdo = null;

                Context.ReleaseAllReferences();
            }
        }

        // ----------------------------------------------------------------------

        private void _ForwardBySimpleMAPI(string subject)
        {
            List<string> files = new List<string>();

            // prepare files to send

            ProgressForm progressForm = _CreateProgressForm();
            progressForm.Show();
            try
            {
                // pos is passed before it is incremented, so the first header reports 0 out of
                // Count.
                int pos = 0;
                foreach (MailHeader header in _headers)
                {
                    _ProcessMail(header, files);
                    progressForm.Progress(_headers.Count, pos++, header.Subject);
                    // Returning here skips the send even when some files were already saved; the
                    // finally block still closes the form.
                    if (progressForm.Canceled)
                        return;
                }
            }
            finally
            {
                progressForm.Close();
            }

            // Headers whose save produced no file are left out, and with no files at all nothing
            // is sent and no error is raised.
            if (files.Count > 0)
            {
                WaitForm waitForm = _CreateWaitForm();
                waitForm.Show();
                try
                {
                    string to = string.Empty;
                    string[] stubString = new string[0];

                    if (!SimpleMapi.Send(to, subject, stubString, stubString, files.ToArray(), true))
                        throw new ErrorException(Localizer.Action_Forward_SendError);
                }
                catch (Exception ex)
                {
                    // Any failure here, including the ErrorException for a false result from Send,
                    // is traced as a warning and not rethrown, so DoWork does not see it.
                    Tracer.TraceException(ex, true, ErrorLevel.Warning);
                }
                finally
                {
                    waitForm.Close();
                }
            }
        }

        // ----------------------------------------------------------------------

        private RDOMail _PrepareByMAPI(RDOSession rdo, string subject, ProgressForm form)
        {
            RDOMail composeMessage = null;
            // The new item is created in the session's Drafts folder and gets the shared subject
            // before any attachment is added.
            RDOFolder defaultFolder = rdo.GetDefaultFolder(rdoDefaultFolders.olFolderDrafts);
            composeMessage = defaultFolder.Items.Add(rdoItemType.olMailItem);
            composeMessage.Subject = subject;

            int pos = 0;

            foreach (MailHeader header in _headers)
            {
                _ProcessMail(composeMessage, defaultFolder, header);
                // The progress label shows the combined subject, not the current header's subject
                // as the Simple MAPI path does.
                form.Progress(_headers.Count, pos++, composeMessage.Subject);
                if (form.Canceled)
                    return null;
            }

            return composeMessage;
        }

        // ----------------------------------------------------------------------

        private void _AttachPstFile(RDOMail mail, MailHeader hdr)
        {
            // Opens its own session on the PST at hdr.SourcePath and finds the message by internal
            // path and entry id. It saves that message and reopens it from the saved file, so it
            // is attached as a message item rather than a path. The session is logged off in
            // finally even on failure.
            RDOSession session = null;
            try
            {
                session = new RDOSessionClass();

                RDOPstStore pstStore = session.LogonPstStore(hdr.SourcePath, rdoStoreType.olStoreDefault);
                RDOMail inboxMail = ActionReply.FindRdoMail(pstStore, hdr.InternalPath, hdr.EntryId);

                string filename = ActionReply.SaveRdoMailAsMsg(inboxMail);
                inboxMail = session.GetMessageFromMsgFile(filename);

                mail.Attachments.Add(inboxMail);
            }
            finally
            {
                if (session != null && session.LoggedOn)
                    session.Logoff();
            }
        }

        // ----------------------------------------------------------------------

        private void _ProcessMail(RDOMail mail, RDOFolder folder, MailHeader hdr)
        {
            // Non-PST sources are already files on disk and are attached by path; PST messages are
            // first saved into a temporary folder under the name from Helper.PrepareMailFilename.
            if (hdr.SourceFormat != MailFileFormat.Pst)
            {
                mail.Attachments.Add(hdr.SourcePath);
                return;
            }

            string tempFolder = TempFolder.CreateFolder();
            string filename = Helper.PrepareMailFilename(hdr);
            filename = Path.Combine(tempFolder, filename);
            AppContext.MailManager.SaveMail(hdr, filename);

            // add saved копия мессаге into мессаге as attachment
            mail.Attachments.Add(filename);
        }

        
        // ----------------------------------------------------------------------

        private void _ProcessMail(MailHeader mail, ICollection<string> attachments)
        {
            string tempFolder = TempFolder.CreateFolder();

            // check if file can be saved by orginal name
            string filename;
            if (mail.SourceFormat == MailFileFormat.Pst)
            {
                // A PST message from "archive.pst" with entry id E becomes "archive.pst_E"
                // followed by Helper.MsgExtension; other sources keep their own file name.
                filename = Path.GetFileName(mail.SourcePath) + "_" + mail.EntryId + Helper.MsgExtension;
            }
            else
            {
                filename = Path.GetFileName(mail.SourcePath);
            }

            string filepath = Path.Combine(tempFolder, filename);
            // IF LENGTH more than 254, problem will have because fso-...
            if (filepath.Length > 254)
            {
                // When the full path exceeds 254 characters the name is cut to its first 8
                // characters plus its extension, so "longmessagename.eml" becomes "longmess.eml".
                filename = filename.Substring(0, 8) + Path.GetExtension(filename);
            }
            // convert to encoding-safe
            filename = Folders.GetEncodingSafePath(filename);
            // The path is rebuilt after the encoding-safe conversion so SaveMail writes to the
            // final name.
            filepath = Path.Combine(tempFolder, filename);
            
            AppContext.MailManager.SaveMail(mail, filepath);

            // Only a file that exists after SaveMail is queued, so a failed save drops that
            // message without an error.
            if (File.Exists(filepath))
                attachments.Add(filepath);
        }



    }
    
    // ----------------------------------------------------------------------
}

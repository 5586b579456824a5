/*
 * Opens or saves the attachments of one mail item, following the given OpenAttachmentType. To
 * open, it saves the attachment to a temporary folder and then acts by file kind. Executables need
 * the user's confirmation, mail files are opened by this application, and anything else goes to
 * the shell, with Open With as a fallback when no program is linked to the file type. Saving uses
 * a folder dialog or a file dialog. The last folder chosen is shared by all instances, and the
 * user is asked before an existing file is overwritten.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Zaltenor.Mail;
using Zaltenor.Toys;
using Action = Zaltenor.Toys.Action;

namespace Zaltenor.MV.Actions
{
    public class ActionProcessAttachment : Action
    {
        /// <summary>
        /// Static, so the folder chosen in any save dialog is offered again by the next dialog
        /// while the process runs.
        /// </summary>
        private static string _lastFolder = string.Empty;

        private OpenAttachmentType _action;
        private IMailItem _mail;
        /// <summary>
        /// Stays -1 when the constructor without an index is used.
        /// </summary>
        private int _index = -1 ;

        public ActionProcessAttachment(IMailItem mail, OpenAttachmentType action)
            : base(Localizer.Action_OpenAtt_Name)
        {
            this._action = action;
            this._mail = mail;
        }

        public ActionProcessAttachment(IMailItem mail, int attachmentIndex, OpenAttachmentType action)
            : base(Localizer.Action_OpenAtt_Name)
        {
            this._action = action;
            this._mail = mail;
            _index = attachmentIndex;
        }

        protected override void DoWork()
        {
            switch (_action)
            {
                case OpenAttachmentType.Open:
                    _Open();
                    break;
                case OpenAttachmentType.OpenWith:
                    _OpenWith();
                    break;
                case OpenAttachmentType.Save:
                    _Save();
                    break;
                case OpenAttachmentType.SaveAs:
                    _SaveAs();
                    break;
                case OpenAttachmentType.SaveAll:
                    _SaveAll();
                    break;
            }
        }

        private void _CheckLicense()
        {
        }

        private void _Open()
        {
            try
            {
                _CheckLicense();
                // The attachment is written under its bare file name into the folder that
                // TempFolder.CreateFolder returns, before anything opens it.
                string path = Path.Combine(
                    TempFolder.CreateFolder(),
                    _GetAttachmentFileName(_index));
                 _mail.SaveAttachment(_index, path);
                if (ShellExecute.IsExecFileName(path))
                {
                    _Execute(path);
                }
                else if (Helper.IsMailFile(path, false))
                {
                    MailFileFormat format = Helper.GetFileTypeByExtension(path);
                    // These four formats open inside the running application through
                    // ActionOpenPaths, marked as an attachment open. Other mail formats launch the
                    // executing assembly with the path in quotes, so a path with spaces stays one
                    // argument.
                    if (MailFileFormat.PST == format || MailFileFormat.PRIVODEF == format ||
                        MailFileFormat.MBOX == format || MailFileFormat.EMLZIP == format)
                    {
                        new ActionOpenPaths(new string[] { path }, null) { OpenFromCommandLine = true, OpenAttachment = true }.Run();
                    }
                    else
                    {
                        ShellExecute.Open(Assembly.GetExecutingAssembly().Location, "\"" + path + "\"");
                    }
                }
                else
                {
                    ShellExecute.Open(path);
                }
            }
            catch (Win32Exception e)
            {
                // Error 1155 means no program is linked to the file type, so the user is offered
                // Open With instead of an error box.
                if (e.NativeErrorCode == 1155 /*ERROR_NO_ASSOCIATION*/ )
                {
                    _OpenWith();
                }
                else
                {
                    NotifyBox.ShowError(Localizer.Action_OpenAtt_CantOpenAttachment, e.Message);
                }
            }
            catch (Exception e)
            {
                NotifyBox.ShowError(Localizer.Action_OpenAtt_CantOpenAttachment, e.Message);
            }
        }

        private void _OpenWith()
        {
            try
            {
                _CheckLicense();
                string path = Path.Combine(
                    TempFolder.CreateFolder(),
                    _GetAttachmentFileName(_index));
                _mail.SaveAttachment(_index, path);
                ShellExecute.OpenWith(path);
            }
            catch (Win32Exception e)
            {
                NotifyBox.ShowError(Localizer.Action_OpenAtt_CantOpenAttachment, e.Message);
            }
            catch (Exception e)
            {
                NotifyBox.ShowError(Localizer.Action_OpenAtt_CantOpenAttachment, e.Message);
            }
        }

        private void _Save()
        {
            _CheckLicense();
            FolderBrowserDialog dlg = new FolderBrowserDialog();
            dlg.SelectedPath = _lastFolder;
            if (DialogResult.OK == dlg.ShowDialog(Context.MainForm))
            {
                _lastFolder = dlg.SelectedPath;
                string path = Path.Combine(dlg.SelectedPath, _GetAttachmentFileName(_index));
                _SaveOne(_index, path);
            }
        }

        private void _SaveAs()
        {
            _CheckLicense();
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.InitialDirectory = _lastFolder;
            // Save As suggests the attachment name as stored in the mail, and keeps the directory
            // of the chosen file for the next dialog.
            dlg.FileName = _mail.GetAttachmentFileName(_index);
            if (DialogResult.OK == dlg.ShowDialog(Context.MainForm))
            {
                _lastFolder = Path.GetDirectoryName(dlg.FileName);
                _mail.SaveAttachment(_index, dlg.FileName);
            }
        }

        private void _SaveAll()
        {
            // With no attachments, no dialog is shown.
            if (_mail.AttachmentCount > 0)
            {
                _CheckLicense();
                FolderBrowserDialog dlg = new FolderBrowserDialog();
                dlg.SelectedPath = _lastFolder;
                if (DialogResult.OK == dlg.ShowDialog(Context.MainForm))
                {
                    _lastFolder = dlg.SelectedPath;
                    Cursor.Current = Cursors.WaitCursor;
                    try
                    {
                        // Attachments are saved by index from 0 to AttachmentCount - 1, and each
                        // existing target file is asked about on its own. The wait cursor is
                        // restored even if a save throws.
                        for (int index = 0; index < _mail.AttachmentCount; ++index)
                        {
                            _SaveOne(index, Path.Combine(_lastFolder, _GetAttachmentFileName(index)));
                        }
                    }
                    finally
                    {
                        Cursor.Current = Cursors.Arrow;
                    }
                }
            }
        }

        private string _GetAttachmentFileName(int index)
        {
            // Path.GetFileName drops any directory part of the stored name. For example,
            // "docs\a.txt" becomes "a.txt", so the file lands directly in the target folder.
            return Path.GetFileName(_mail.GetAttachmentFileName(index));
        }

        private void _SaveOne(int index, string path)
        {
            if (File.Exists(path))
            {
                // Answering No skips only this file; in SaveAll the loop goes on with the next
                // attachment.
                if (NotifyBox.ShowQuestion(string.Format(Localizer.Action_OpenAtt_Exists, _mail.GetAttachmentFileName(index)), MessageBoxButtons.YesNo) == DialogResult.No)
                {
                    return;
                }
            }
            _mail.SaveAttachment(index, path);
        }

        private void _Execute(string path)
        {
            DialogResult dr = NotifyBox.ShowMessage(Localizer.Action_OpenAtt_ExeOpenWrnCaption, Localizer.Action_OpenAtt_ExeOpenWrn, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);

            // A file that looks executable runs only after the user confirms the warning. If it
            // fails to start, the error is traced and no error box is shown.
            if (DialogResult.Yes == dr)
            {
                try
                {
                    // No need for process object, execute directly.
                    ShellExecute.Open(path);
                }
                catch (Exception ex)
                {
                    Tracer.TraceException(ex, true, ErrorLevel.Normal);
                }
            }
        }
    }
}

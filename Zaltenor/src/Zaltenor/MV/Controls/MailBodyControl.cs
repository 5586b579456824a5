/*
 * Shows a mail body in a read-only rich edit control, or hides the control when the body is HTML.
 * Deploy picks one of three paths. If the setting asks for plain text, the mail's plain-text body
 * is shown. If the body is HTML, nothing is shown. Otherwise the body is saved into a new temp
 * folder as .rtf or .txt and the editor loads it from that file. When the load finishes, the
 * DocumentLoaded handler deletes that folder and starts a two-second timer whose tick only stops
 * it.
 */
using System;
using System.Windows.Forms;
using Zaltenor.Forms;
using Zaltenor.Mail;
using Zaltenor.Toys;
using DevExpress.XtraRichEdit;

namespace Zaltenor.MV.Controls
{
    class MailBodyControl : BaseControl
    {
        string tmpPath;
        Timer timer;

        private System.ComponentModel.IContainer components;
        private RichEditControl richTextBox1;

        public MailBodyControl()
        {
            InitializeComponent();

            timer = new Timer();
            timer.Interval = 2000;
            timer.Tick += new EventHandler(TimerTick);

            richTextBox1.Visible = false;
        }

        void TimerTick(object sender, EventArgs e)
        {
            timer.Stop();
        }

        public void Deploy(IMailItem mail)
        {
            // A null mail resets the text but leaves the editor's visibility unchanged.
            if (mail == null) 
            {
                richTextBox1.ResetText();
                return;
            }

            if (AppContext.Settings.UsePlainTextBody)
            {
                richTextBox1.Visible = true;
                richTextBox1.Text = mail.BodyAsPlainText;
                return;
            }

            if (mail.BodyType == BodyType.HTMLBody)
            {
                richTextBox1.Visible = false;
                return;
            }

            richTextBox1.Visible = true;

            // Kept in a field so that richEdit_DocumentLoaded can delete the folder after the
            // editor has read the file.
            tmpPath = TempFolder.CreateFolder();
            string bodyExt = ".txt";
            DocumentFormat type = DocumentFormat.PlainText;

            // Any body type other than RTF or HTML is saved and loaded as plain text.
            if (mail.BodyType == BodyType.RtfBody)
            {
                bodyExt = ".rtf";
                type = DocumentFormat.Rtf;
            }

            string fpath = System.IO.Path.Combine(tmpPath, "body" + bodyExt);
            mail.SaveBody(fpath);
            richTextBox1.LoadDocument(fpath, type);
        }

        private void richEdit_DocumentLoaded(object sender, EventArgs e)
        {
            // Empty when no file-based load is pending; it is set to null after cleanup so that a
            // second load event does not delete the folder again.
            if (!string.IsNullOrEmpty(tmpPath))
            {
                TempFolder.CleanUp(tmpPath);
                tmpPath = null;
            }
            timer.Start();
        }

        protected override void _UpdateLocalization()
        {

        }

        /// <summary>
        /// Hides the editor without resetting its text.
        /// </summary>
        public void Clear()
        {
            richTextBox1.Visible = false;
            Toys.Context.ReleaseAllReferences();
        }

        #region Win.Forms generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MailBodyControl));
            this.richTextBox1 = new RichEditControl();
            this.SuspendLayout();
            // 
            // richTextBox1
            // 
            this.richTextBox1.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.richTextBox1.Dock = DockStyle.Fill;
            this.richTextBox1.Location = new System.Drawing.Point(0, 0);
            this.richTextBox1.Name = "richTextBox1";
            this.richTextBox1.Size = new System.Drawing.Size(870, 724);
            this.richTextBox1.TabIndex = 1;
            this.richTextBox1.Visible = false;
            this.richTextBox1.ActiveViewType = RichEditViewType.Simple;
            this.richTextBox1.Options.Fields.UseCurrentCultureDateTimeFormat = false;
            this.richTextBox1.Options.MailMerge.KeepLastParagraph = false;
            this.richTextBox1.ReadOnly = true;
            this.richTextBox1.DocumentLoaded += new EventHandler(this.richEdit_DocumentLoaded);
            // 
            // MailBodyControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.richTextBox1);
            this.Name = "MailBodyControl";
            this.Size = new System.Drawing.Size(870, 724);
            this.ResumeLayout(false);
        }

        #endregion
    }
}

/*
 * Shows one mail's header fields as name and value rows in a detail list, and its transport header
 * in a read-only text box. The caller sets Header before the dialog is shown, and OnLoad fills the
 * dialog only when Header is set, so without it the dialog opens empty. The field rows come from
 * the header alone, while the attachment names and the transport header need the whole mail opened
 * through MailItem. When that fails, the exception is traced as a warning and its message takes
 * the place of the headers, and the rows already added stay.
 */
using System;
using System.Linq;
using System.Windows.Forms;

using Zaltenor.Mail;
using Zaltenor.Toys;

namespace Zaltenor.MV.Forms
{
    /// <summary>
    /// The mail properties dialog: the header fields, where the mail is kept (file, folder, size)
    /// and its internet headers.
    /// </summary>
    internal class MailProperties : Zaltenor.Forms.BaseForm
    {
        private ListView listView;
        private ColumnHeader columnName;
        private ColumnHeader columnValue;
        private Label labelHeaders;
        private TextBox textBoxHeaders;
        private Button buttonClose;

        public MailProperties()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The mail to show; set before the dialog is shown.
        /// </summary>
        public MailHeader Header { get; set; }

        protected override void _UpdateLocalization()
        {
            this.Text = Localizer.BarItemLoc_PropertiesMail;
            this.labelHeaders.Text = Localizer.Form_MailProperties_TransportHeader;
            this.buttonClose.Text = Zaltenor.Toys.Localizer.Close;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (Header != null)
            {
                _Fill();
            }
        }

        /// <summary>
        /// The list comes from the header; the attachments and internet headers from the whole mail,
        /// and when that cannot be read, the reason takes their place.
        /// </summary>
        private void _Fill()
        {
            _Add(Zaltenor.Mail.Localizer.HtmlHeader_From, Header.From.ToString());
            _Add(Zaltenor.Mail.Localizer.HtmlHeader_To, Header.To.ToString());
            _Add(Zaltenor.Mail.Localizer.HtmlHeader_CC, Header.CC.ToString());
            _Add(Zaltenor.Mail.Localizer.HtmlHeader_BCC, Header.BCC.ToString());
            _Add(Zaltenor.Mail.Localizer.HtmlHeader_Subject, Header.Subject);
            // A header without a time gets an empty value rather than a default date; the dates
            // use the application's date format.
            _Add(Zaltenor.Mail.Localizer.HtmlHeader_Sent, Header.HasSubmitTime ? Header.SubmitTime.ToString(AppContext.DateFormat) : string.Empty);
            _Add(Zaltenor.Mail.Localizer.HtmlHeader_Received, Header.HasDeliveryTime ? Header.DeliveryTime.ToString(AppContext.DateFormat) : string.Empty);
            _Add(Localizer.Form_MailProperties_File, Header.SourcePath);
            _Add(Localizer.Form_MailProperties_Folder, Header.InternalPath);
            // The size is a byte count, and "N0" shows it with group separators and no decimals:
            // in an English culture 1234567 shows as 1,234,567.
            _Add(Localizer.Form_MailProperties_Size, Header.Size.ToString("N0"));
            try
            {
                using (MailItem mail = new MailItem(Header))
                {
                    _Add(Zaltenor.Mail.Localizer.HtmlHeader_Attachments,
                         string.Join("; ", Enumerable.Range(0, mail.AttachmentCount).Select(i => mail.GetAttachmentFileName(i))));
                    // A multiline TextBox breaks lines only at Environment.NewLine, so CRLF is
                    // first reduced to LF and then every LF is widened; "a\r\nb\nc" becomes
                    // "a\nb\nc" and then "a\r\nb\r\nc" on Windows.
                    this.textBoxHeaders.Text = mail.TransportHeader.Replace("\r\n", "\n").Replace("\n", Environment.NewLine);
                }
            }
            catch (Exception exc)
            {
                Tracer.TraceException(exc, ErrorLevel.Warning);
                this.textBoxHeaders.Text = exc.Message;
            }
            // A width of -2 makes the ListView size the value column itself; it is set after the
            // last row is added.
            this.columnValue.Width = -2;
        }

        private void _Add(string name, string value)
        {
            // The name goes in the first column and the value in the subitem.
            this.listView.Items.Add(new ListViewItem(new string[] { name, value }));
        }

        #region Win.Forms generated code

        private void InitializeComponent()
        {
            this.listView = new ListView();
            this.columnName = new ColumnHeader();
            this.columnValue = new ColumnHeader();
            this.labelHeaders = new Label();
            this.textBoxHeaders = new TextBox();
            this.buttonClose = new Button();
            this.SuspendLayout();
            // 
            // listView
            // 
            this.listView.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.listView.Columns.AddRange(new ColumnHeader[] { this.columnName, this.columnValue });
            this.listView.FullRowSelect = true;
            this.listView.HeaderStyle = ColumnHeaderStyle.None;
            this.listView.Location = new System.Drawing.Point(8, 8);
            this.listView.Name = "listView";
            this.listView.Size = new System.Drawing.Size(504, 220);
            this.listView.TabIndex = 0;
            this.listView.View = View.Details;
            this.columnName.Width = 100;
            this.columnValue.Width = 380;
            // 
            // labelHeaders
            // 
            this.labelHeaders.AutoSize = true;
            this.labelHeaders.Location = new System.Drawing.Point(8, 236);
            this.labelHeaders.Name = "labelHeaders";
            // 
            // textBoxHeaders
            // 
            this.textBoxHeaders.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.textBoxHeaders.Location = new System.Drawing.Point(8, 254);
            this.textBoxHeaders.Multiline = true;
            this.textBoxHeaders.Name = "textBoxHeaders";
            this.textBoxHeaders.ReadOnly = true;
            this.textBoxHeaders.ScrollBars = ScrollBars.Both;
            this.textBoxHeaders.Size = new System.Drawing.Size(504, 170);
            this.textBoxHeaders.TabIndex = 1;
            this.textBoxHeaders.WordWrap = false;
            // 
            // buttonClose
            // 
            this.buttonClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonClose.DialogResult = DialogResult.Cancel;
            this.buttonClose.Location = new System.Drawing.Point(432, 432);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(80, 24);
            this.buttonClose.TabIndex = 2;
            // 
            // MailProperties
            // 
            this.CancelButton = this.buttonClose;
            this.ClientSize = new System.Drawing.Size(520, 464);
            this.Controls.Add(this.listView);
            this.Controls.Add(this.labelHeaders);
            this.Controls.Add(this.textBoxHeaders);
            this.Controls.Add(this.buttonClose);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MailProperties";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}

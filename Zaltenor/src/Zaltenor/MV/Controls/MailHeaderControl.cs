using System;
using System.Windows.Forms;
using Zaltenor.Forms;
using Zaltenor.Toys;
using Zaltenor.Mail;
using System.Text.RegularExpressions;
using Zaltenor.MV.Helpers;
using Zaltenor.MV.Actions;

namespace Zaltenor.MV.Controls
{
    class MailHeaderControl : BaseControl
    {
        /// <summary>
        /// The mail from the last Deploy. It is null before the first Deploy and after Clear. Every
        /// attachment handler reads it through MailItem.
        /// </summary>
        IMailItem _mail;

        private System.ComponentModel.IContainer components;
        private HTMLViewerControl htmlViewer;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem openToolStripMenuItem;
        private ToolStripMenuItem openWithToolStripMenuItem;
        private ToolStripMenuItem saveToolStripMenuItem;
        private ToolStripMenuItem saveAsToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem2;
        private ToolStripMenuItem saveAllToolStripMenuItem;
        private ContextMenuStrip contextMenuStrip2;
        private ToolStripMenuItem copyToolStripMenuItem;

        public MailHeaderControl()
        {
            InitializeComponent();

            // Instances hosted in the designer get no viewer handlers, so design-time clicks and
            // menus do nothing.
            if (!this.DesignMode)
            {
                htmlViewer.ContextMenuShowing += new EventHandler<System.Windows.Forms.HtmlElementEventArgs>(htmlViewer_ContextMenuShowing);
                htmlViewer.Navigating += htmlViewer_Navigating;
                htmlViewer.DragAndDropBegin += htmlViewer_DragAndDropBegin;
            }
        }

        /// <summary>
        /// Regenerates the header so the new language shows in it too; this happens only while a
        /// mail is displayed.
        /// </summary>
        protected override void _UpdateLocalization()
        {
            base._UpdateLocalization();
             
            openToolStripMenuItem.Text = Zaltenor.MV.Localizer.ContextMenu_Open;
            openWithToolStripMenuItem.Text = Zaltenor.MV.Localizer.ContextMenu_OpenWith;
            saveToolStripMenuItem.Text = Zaltenor.MV.Localizer.ContextMenu_Save;
            saveAsToolStripMenuItem.Text = Zaltenor.MV.Localizer.ContextMenu_SaveAs;
            saveAllToolStripMenuItem.Text = Zaltenor.MV.Localizer.ContextMenu_SaveAll;
            copyToolStripMenuItem.Text = Zaltenor.MV.Localizer.ContextMenu_Copy;

            // Refresh
            if (_mail != null)
            {
                Deploy(_mail);
                // Update repaints any invalidated area right away, instead of waiting for the next
                // paint message.
                this.Update();
            }
        }

        public void Deploy(IMailItem mail)
        {
            // The header uses the Visible configuration and the application's date format. If
            // Generate throws, neither the viewer nor _mail changes, because both are set
            // afterwards.
            var html = MailHTMLHeader.Generate(mail, MailHTMLConfiguration.Visible, AppContext.Settings.DateFormat);
            htmlViewer.Deploy(html);
            _mail = mail;
        }


        public void Clear()
        {
            htmlViewer.Clear();
            _mail = null;
        }

        #region Properties

        internal HTMLViewerControl HTMLViewer { get { return htmlViewer; } }

        IMailItem MailItem
        {
            get { return _mail; }
        }

        #endregion

        #region Private methods

        int _WithdrawAttachment(string url)
        {
            int index = -1;
            var rgx = new Regex("attachment://(\\d+)");
            var mtch = rgx.Match(url);
            if (mtch.Success)
            {
                index = int.Parse(mtch.Groups[1].Value);
            }
            return index;
        }

        int _WithdrawAttachment(HtmlElement el)
        {
            int index = -1;

            if (null != el)
            {
                var rgx = new Regex("href=\"(attachment://\\d+)\"");
                string outerHtml = el.OuterHtml;
                var mtch = rgx.Match(outerHtml);
                if (mtch.Success)
                {
                    index = _WithdrawAttachment(mtch.Groups[1].Value);
                }
            }

            return index;
        }

        /// <summary>
        /// Gives -1 when there is no document, no element under the point, or no attachment href on
        /// that element.
        /// </summary>
        int _DetermineAttIndexByPoint(System.Drawing.Point p)
        {
            var el = htmlViewer.GetHtmlElementByPoint(p);
            return _WithdrawAttachment(el);
        } 

        /// <summary>
        /// Returns an empty string when no element, or no mailto link, is under the point.
        /// </summary>
        string _DetermineAddressByPoint(System.Drawing.Point p)
        {
            string address = "";

            var el = htmlViewer.GetHtmlElementByPoint(p);

            if (null != el)
            {
                // Example: an anchor with href="mailto:x@y" gives "x@y". Any element whose outer
                // HTML lacks such an href leaves the address empty.
                var rgx = new Regex("href=\"mailto:(.+)\"");
                string outerHtml = el.OuterHtml;
                var mtch = rgx.Match(outerHtml);
                if (mtch.Success)
                {
                    address = mtch.Groups[1].Value;
                }
            }

            return address;
        }

        #endregion

        #region Event handlers

        // Navigation approach
        void htmlViewer_Navigating(object sender, System.Windows.Forms.WebBrowserNavigatingEventArgs e)
        {

            // Opens attachment links here; the viewer has already cancelled the navigation itself.
            if (_WithdrawAttachment(e.Url.ToString()) >= 0)
            {
                // The URL is parsed again here. An index at or past AttachmentCount is dropped by
                // the bounds check in _ProcessAttachment.
                _ProcessAttachment(OpenAttachmentType.Open, _WithdrawAttachment(e.Url.ToString()));

            }
            else
            {
                // Cancel is reset only for mailto URLs, letting the browser pass them to the
                // system mail handler. Every other URL keeps the viewer's decision.
                var rgx = new Regex("^mailto:.+");
                // The ^ anchor means only URLs that start with "mailto:" and have at least one
                // more character qualify.
                var mtch = rgx.Match(e.Url.ToString());
                if (mtch.Success)
                {
                    e.Cancel = false;
                }
            }
        }

        /// <summary>
        /// Saves the attachment to a new temp folder and drags it out as a file copy. If saving or
        /// dragging fails, the error is traced and no drag takes place.
        /// </summary>
        void htmlViewer_DragAndDropBegin(object sender, HtmlElement activeelement)
        {
            if (null != activeelement)
            {
                // The element is the document's focused one, so a drag becomes a file drag only
                // when that element carries an attachment href.
                int index = _WithdrawAttachment(activeelement);
                if (index >= 0)
                {
                    // GetFileName keeps only the last segment of the stored name, so "a\b.txt" is
                    // written as "b.txt" inside the temp folder.
                    string path = System.IO.Path.Combine(TempFolder.CreateFolder(), System.IO.Path.GetFileName(MailItem.GetAttachmentFileName(index)));
                    try
                    {
                        MailItem.SaveAttachment(index, path);
                        var files = new String[] { path };
                        this.DoDragDrop(new DataObject(DataFormats.FileDrop, files), System.Windows.Forms.DragDropEffects.Copy);
                    }
                    catch (Exception exc)
                    {
                        Tracer.TraceException(exc);
                    }
                }
            }
        }

        /// <summary>
        /// The attachment menu takes priority over the address menu. The index is checked against
        /// AttachmentCount and kept in Tag for the click handlers. Open With is disabled when
        /// IsExecFileName reports true.
        /// </summary>
        void htmlViewer_ContextMenuShowing(object sender, HtmlElementEventArgs e)
        {
            // Example: right-clicking a link to attachment 1 of a mail with three attachments
            // passes the bounds check below and shows the attachment menu.
            int index = _DetermineAttIndexByPoint(e.MousePosition);

            // AttachmentCount is checked here as well, because the href may name an index the mail
            // does not have.
            if (index >= 0 && index < MailItem.AttachmentCount)
            {
                openWithToolStripMenuItem.Enabled = !ShellExecute.IsExecFileName(MailItem.GetAttachmentFileName(index));
                // The index is boxed into Tag. The Open, Open With, Save and Save As handlers cast
                // it back to int.
                contextMenuStrip1.Tag = index;
                contextMenuStrip1.Show(htmlViewer.WebBrowser, e.MousePosition);
                return;
            }

            // This is reached only when no valid attachment is under the point. If there is no
            // address either, no menu is shown.
            string address = _DetermineAddressByPoint(e.MousePosition);
            if (!string.IsNullOrEmpty(address))
            {
                contextMenuStrip2.Tag = address;
                contextMenuStrip2.Show(htmlViewer.WebBrowser, e.MousePosition);
            }
        }

        /// <summary>
        /// This overload passes no index to the action. Only Save All uses it.
        /// </summary>
        void _ProcessAttachment(OpenAttachmentType type)
        {
            var action = new ActionProcessAttachment(MailItem, type);
            action.Run();
        }

        /// <summary>
        /// Indexes out of range are silently ignored.
        /// </summary>
        void _ProcessAttachment(OpenAttachmentType type, int attindex)
        {
            // The same bounds check protects the indexes that come from navigation and from the
            // menu Tag.
            if (attindex >= 0 && attindex < MailItem.AttachmentCount)
            {
                var action = new ActionProcessAttachment(MailItem, attindex, type);
                action.Run();
            }
        }

        private void openToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Tag holds the index boxed when the menu was shown.
            _ProcessAttachment(OpenAttachmentType.Open, (int)contextMenuStrip1.Tag);
        }

        private void openWithToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _ProcessAttachment(OpenAttachmentType.OpenWith, (int)contextMenuStrip1.Tag);
        }

        private void saveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _ProcessAttachment(OpenAttachmentType.Save, (int)contextMenuStrip1.Tag);
        }

        private void saveAsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _ProcessAttachment(OpenAttachmentType.SaveAs, (int)contextMenuStrip1.Tag);
        }

        private void saveAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Save All acts on the whole mail, so it needs no index from Tag.
            _ProcessAttachment(OpenAttachmentType.SaveAll);
        }

        private void copyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Tag is never empty here, because the address menu only opens for a non-empty
            // address; Clipboard.SetText throws on null or empty text.
            Clipboard.SetText((string)contextMenuStrip2.Tag);
        }

        #endregion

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
            this.components = new System.ComponentModel.Container();
            this.contextMenuStrip1 = new ContextMenuStrip(this.components);
            this.openToolStripMenuItem = new ToolStripMenuItem();
            this.openWithToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripMenuItem2 = new ToolStripSeparator();
            this.saveToolStripMenuItem = new ToolStripMenuItem();
            this.saveAsToolStripMenuItem = new ToolStripMenuItem();
            this.saveAllToolStripMenuItem = new ToolStripMenuItem();
            this.htmlViewer = new HTMLViewerControl();
            this.contextMenuStrip2 = new ContextMenuStrip(this.components);
            this.copyToolStripMenuItem = new ToolStripMenuItem();
            this.contextMenuStrip1.SuspendLayout();
            this.contextMenuStrip2.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new ToolStripItem[] {
                this.openToolStripMenuItem,
                this.openWithToolStripMenuItem,
                this.toolStripMenuItem2,
                this.saveToolStripMenuItem,
                this.saveAsToolStripMenuItem,
                this.saveAllToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(138, 120);
            // 
            // openToolStripMenuItem
            // 
            this.openToolStripMenuItem.Name = "openToolStripMenuItem";
            this.openToolStripMenuItem.Size = new System.Drawing.Size(137, 22);
            this.openToolStripMenuItem.Text = Zaltenor.MV.Localizer.ContextMenu_Open;
            this.openToolStripMenuItem.Click += new EventHandler(this.openToolStripMenuItem_Click);
            // 
            // openWithToolStripMenuItem
            // 
            this.openWithToolStripMenuItem.Name = "openWithToolStripMenuItem";
            this.openWithToolStripMenuItem.Size = new System.Drawing.Size(137, 22);
            this.openWithToolStripMenuItem.Text = Zaltenor.MV.Localizer.ContextMenu_OpenWith;
            this.openWithToolStripMenuItem.Click += new EventHandler(this.openWithToolStripMenuItem_Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(134, 6);
            // 
            // saveToolStripMenuItem
            // 
            this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            this.saveToolStripMenuItem.Size = new System.Drawing.Size(137, 22);
            this.saveToolStripMenuItem.Text = Zaltenor.MV.Localizer.ContextMenu_Save;
            this.saveToolStripMenuItem.Click += new EventHandler(this.saveToolStripMenuItem_Click);
            // 
            // saveAsToolStripMenuItem
            // 
            this.saveAsToolStripMenuItem.Name = "saveAsToolStripMenuItem";
            this.saveAsToolStripMenuItem.Size = new System.Drawing.Size(137, 22);
            this.saveAsToolStripMenuItem.Text = Zaltenor.MV.Localizer.ContextMenu_SaveAs;
            this.saveAsToolStripMenuItem.Click += new EventHandler(this.saveAsToolStripMenuItem_Click);
            // 
            // saveAllToolStripMenuItem
            // 
            this.saveAllToolStripMenuItem.Name = "saveAllToolStripMenuItem";
            this.saveAllToolStripMenuItem.Size = new System.Drawing.Size(137, 22);
            this.saveAllToolStripMenuItem.Text = Zaltenor.MV.Localizer.ContextMenu_SaveAll;
            this.saveAllToolStripMenuItem.Click += new EventHandler(this.saveAllToolStripMenuItem_Click);
            // 
            // htmlViewer
            // 
            this.htmlViewer.AllowNavigate = false;
            this.htmlViewer.AutoScroll = true;
            this.htmlViewer.Dock = DockStyle.Fill;
            this.htmlViewer.Location = new System.Drawing.Point(0, 0);
            this.htmlViewer.MinimumSize = new System.Drawing.Size(20, 20);
            this.htmlViewer.Name = "htmlViewer";
            this.htmlViewer.Size = new System.Drawing.Size(639, 263);
            this.htmlViewer.TabIndex = 2;
            // 
            // contextMenuStrip2
            // 
            this.contextMenuStrip2.Items.AddRange(new ToolStripItem[] {
                this.copyToolStripMenuItem});
            this.contextMenuStrip2.Name = "contextMenuStrip1";
            this.contextMenuStrip2.Size = new System.Drawing.Size(153, 48);
            // 
            // copyToolStripMenuItem
            // 
            this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
            this.copyToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.copyToolStripMenuItem.Text = Zaltenor.MV.Localizer.ContextMenu_Copy;
            this.copyToolStripMenuItem.Click += new EventHandler(this.copyToolStripMenuItem_Click);
            // 
            // MailHeaderControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.htmlViewer);
            this.Name = "MailHeaderControl";
            this.Size = new System.Drawing.Size(639, 263);
            this.contextMenuStrip1.ResumeLayout(false);
            this.contextMenuStrip2.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}

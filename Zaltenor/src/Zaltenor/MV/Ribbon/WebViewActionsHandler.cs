/*
 * Turns JSON messages posted from the mail page in a WebView2 control into attachment and
 * email-address actions. A page script posts a "mouseclick" message on every mouse press, and
 * HandleMessage keeps its button in mouseButton. Messages that carry an href and coordinates then
 * go to ProcessLinkClick, which acts on that stored button. A left press opens an attachment at
 * once. A right press shows a context menu and stores the attachment index or the address in the
 * menu's Tag, and the menu item handlers read it back. The button report must arrive before the
 * link message, or the previous press's button is used.
 */
using Zaltenor.Toys;

using Microsoft.Web.WebView2.Core;

using System;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using Zaltenor.Mail;
using Zaltenor.MV.Actions;

namespace Zaltenor.MV.Ribbon
{
    public class WebViewActionsHandler
    {
        /// <summary>
        /// Supplies the current MailItem, the Components container that owns both menus, and the
        /// WebView2 control the menus are shown over.
        /// </summary>
        readonly IMailDisplayForm _mailDisplayForm;
        readonly ContextMenuStrip _ctxMnuAtt;
        readonly ContextMenuStrip _ctxMnuEmailAddress;
        readonly ToolStripMenuItem openToolStripMenuItem;
        readonly ToolStripMenuItem openWithToolStripMenuItem;
        readonly ToolStripMenuItem saveToolStripMenuItem;
        readonly ToolStripMenuItem saveAsToolStripMenuItem;
        readonly ToolStripSeparator toolStripMenuItem2;
        readonly ToolStripMenuItem saveAllToolStripMenuItem;
        readonly ToolStripMenuItem copyToolStripMenuItem;
        /// <summary>
        /// Holds the last button reported by a "mouseclick" message, 1 for left and 3 for right. It
        /// starts at 0, which matches no branch, so links do nothing until a button has been
        /// reported.
        /// </summary>
        int mouseButton;

        public WebViewActionsHandler(IMailDisplayForm form)
        {
            _mailDisplayForm = form;

            // Creating the menus in the form's Components container ties their disposal to the
            // form.
            _ctxMnuAtt = new ContextMenuStrip(form.Components);
            this.openToolStripMenuItem = new ToolStripMenuItem();
            this.openWithToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripMenuItem2 = new ToolStripSeparator();
            this.saveToolStripMenuItem = new ToolStripMenuItem();
            this.saveAsToolStripMenuItem = new ToolStripMenuItem();
            this.saveAllToolStripMenuItem = new ToolStripMenuItem();
            _ctxMnuEmailAddress = new ContextMenuStrip(form.Components);
            this.copyToolStripMenuItem = new ToolStripMenuItem();

            // The attachment menu reads Open, Open With..., a separator, Save, Save As... and Save
            // All.
            this._ctxMnuAtt.Items.AddRange(new ToolStripItem[] {
            this.openToolStripMenuItem,
            this.openWithToolStripMenuItem,
            this.toolStripMenuItem2,
            this.saveToolStripMenuItem,
            this.saveAsToolStripMenuItem,
            this.saveAllToolStripMenuItem});
            this._ctxMnuAtt.Name = "_ctxMnuAtt";
            this._ctxMnuAtt.Size = new System.Drawing.Size(138, 120);
            // 
            // openToolStripMenuItem
            // 
            this.openToolStripMenuItem.Name = "openToolStripMenuItem";
            this.openToolStripMenuItem.Size = new System.Drawing.Size(137, 22);
            this.openToolStripMenuItem.Text = "Open";
            this.openToolStripMenuItem.Click += new EventHandler(OpenToolStripMenuItem_Click);
            // 
            // openWithToolStripMenuItem
            // 
            this.openWithToolStripMenuItem.Name = "openWithToolStripMenuItem";
            this.openWithToolStripMenuItem.Size = new System.Drawing.Size(137, 22);
            this.openWithToolStripMenuItem.Text = "Open With...";
            this.openWithToolStripMenuItem.Click += new EventHandler(OpenWithToolStripMenuItem_Click);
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
            this.saveToolStripMenuItem.Text = "Save";
            this.saveToolStripMenuItem.Click += new EventHandler(SaveToolStripMenuItem_Click);
            // 
            // saveAsToolStripMenuItem
            // 
            this.saveAsToolStripMenuItem.Name = "saveAsToolStripMenuItem";
            this.saveAsToolStripMenuItem.Size = new System.Drawing.Size(137, 22);
            this.saveAsToolStripMenuItem.Text = "Save As...";
            this.saveAsToolStripMenuItem.Click += new EventHandler(SaveAsToolStripMenuItem_Click);
            // 
            // saveAllToolStripMenuItem
            // 
            this.saveAllToolStripMenuItem.Name = "saveAllToolStripMenuItem";
            this.saveAllToolStripMenuItem.Size = new System.Drawing.Size(137, 22);
            this.saveAllToolStripMenuItem.Text = "Save All";
            this.saveAllToolStripMenuItem.Click += new EventHandler(SaveAllToolStripMenuItem_Click);
            // 
            // contextMenuStrip1
            // 
            this._ctxMnuEmailAddress.Items.AddRange(new ToolStripItem[] {
            this.copyToolStripMenuItem});
            this._ctxMnuEmailAddress.Name = "contextMenuStrip1";
            this._ctxMnuEmailAddress.Size = new System.Drawing.Size(153, 48);
            // 
            // copyToolStripMenuItem
            // 
            this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
            this.copyToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            // Only the Copy item takes its text from Localizer, while the attachment items use
            // fixed English text.
            this.copyToolStripMenuItem.Text = Localizer.ContextMenu_Copy;
            this.copyToolStripMenuItem.Click += new EventHandler(CopyToolStripMenuItem_Click);
        }

        /// <summary>
        /// Each message is first parsed as MouseDownInfo only to read Key. A message whose key
        /// matches neither "mousedown" nor "mouseclick" but has an href still reaches
        /// ProcessLinkClick, without closing open menus.
        /// </summary>
        public void HandleMessage(object sender, CoreWebView2WebMessageReceivedEventArgs e)
        {
            var mailItem = _mailDisplayForm.MailItem;

            var mouseDownInfo = JsonSerializer.Deserialize<MouseDownInfo>(e.WebMessageAsJson);

            if (mouseDownInfo.Key == "mousedown")
            {
                // Closing both menus first means a new press dismisses a menu left open by an
                // earlier one.
                _ctxMnuAtt.Hide();
                _ctxMnuEmailAddress.Hide();
                ProcessLinkClick(mailItem, mouseDownInfo.Value.Href, mouseDownInfo.Value.X, mouseDownInfo.Value.Y);
            }
            else if (mouseDownInfo.Key == "mouseclick")
            {
                // A "mouseclick" message is parsed a second time because its Value holds Button,
                // not X, Y and Href.
                var mouseClickInfo = JsonSerializer.Deserialize<MouseClickInfo>(e.WebMessageAsJson);
                mouseButton = mouseClickInfo.Value.Button;
            }
            else if (mouseDownInfo.Value.Href != null)
            {
                ProcessLinkClick(mailItem, mouseDownInfo.Value.Href, mouseDownInfo.Value.X, mouseDownInfo.Value.Y);
            }
        }

        /// <summary>
        /// Attachment links win over mailto links. Out-of-range indexes, and buttons other than
        /// left or right, do nothing.
        /// </summary>
        void ProcessLinkClick(IMailItem mailItem, string href, int x, int y)
        {
            if (href == null) return;

            var attachmentRegex = new Regex(@"attachment://(?<attachmentIndex>[0-9]+)");
            var attachmentMatch = attachmentRegex.Match(href);

            // Everything after "mailto:" is captured. For example, "mailto:x@y?subject=a" yields
            // "x@y?subject=a".
            var addressRegex = new Regex(@"mailto:(?<address>.*)");
            var addressMatch = addressRegex.Match(href);

            if (attachmentMatch.Success)
            {
                var attindex = int.Parse(attachmentMatch.Groups["attachmentIndex"].Value);
                if (attindex >= 0 && attindex < mailItem.AttachmentCount)
                {
                    if (mouseButton == 1) //left mouse click
                    {
                        ProcessAttachment(OpenAttachmentType.Open, attindex);
                        return;
                    }

                    if (mouseButton == 3) //right mouse click
                    {
                        // Open With is greyed out when ShellExecute.IsExecFileName reports the
                        // attachment's file name as executable.
                        openWithToolStripMenuItem.Enabled = !ShellExecute.IsExecFileName(mailItem.GetAttachmentFileName(attindex));
                        // The index is kept on the menu so the item click handlers, which get no
                        // link data, know which attachment to act on.
                        _ctxMnuAtt.Tag = attindex;
                        // The x and y values from the message are used as coordinates relative to
                        // the WebView2 control.
                        _ctxMnuAtt.Show(_mailDisplayForm.WebView2, new System.Drawing.Point(x, y));
                    }
                }
            }
            else if (addressMatch.Success && mouseButton == 3)
            {
                var email = addressMatch.Groups["address"].Value;
                _ctxMnuEmailAddress.Tag = email;
                _ctxMnuEmailAddress.Show(_mailDisplayForm.WebView2, new System.Drawing.Point(x, y));
            }
        }

        void CopyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Copies the address stored by ProcessLinkClick just before the menu was shown.
            Clipboard.SetText((string)_ctxMnuEmailAddress.Tag);
        }

        void OpenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Tag is unboxed to int, so it must hold the index stored when the attachment menu was
            // opened.
            ProcessAttachment(OpenAttachmentType.Open, (int)_ctxMnuAtt.Tag);
        }

        void OpenWithToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ProcessAttachment(OpenAttachmentType.OpenWith, (int)_ctxMnuAtt.Tag);
        }

        void SaveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ProcessAttachment(OpenAttachmentType.Save, (int)_ctxMnuAtt.Tag);
        }

        void SaveAsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ProcessAttachment(OpenAttachmentType.SaveAs, (int)_ctxMnuAtt.Tag);
        }

        void SaveAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ProcessAttachment(OpenAttachmentType.SaveAll);
        }

        /// <summary>
        /// Checks the index against the attachment count of the mail item current at click time, so
        /// an index outside it runs nothing.
        /// </summary>
        void ProcessAttachment(OpenAttachmentType type, int attindex)
        {
            if (attindex >= 0 && attindex < _mailDisplayForm.MailItem.AttachmentCount)
            {
                var action = new ActionProcessAttachment(_mailDisplayForm.MailItem, attindex, type);
                action.Run();
            }
        }

        /// <summary>
        /// Used by Save All: the action is built for the whole mail item with no index.
        /// </summary>
        void ProcessAttachment(OpenAttachmentType type)
        {
            var action = new ActionProcessAttachment(_mailDisplayForm.MailItem, type);
            action.Run();
        }
    }

    /// <summary>
    /// Shapes of the posted JSON. System.Text.Json matches property names case-sensitively by
    /// default, so these must stay spelled as the page script writes them ("Key", "Value",
    /// "Button").
    /// </summary>
    public class MouseDownInfo
    {
        public string Key { get; set; }
        public MouseDownValue Value { get; set; }
    }

    public class MouseDownValue
    {
        public int X { get; set; }
        public int Y { get; set; }
        public string Href { get; set; }
    }

    public class MouseClickInfo
    {
        public string Key { get; set; }
        public MouseClickValue Value { get; set; }
    }

    public class MouseClickValue
    {
        public int Button { get; set; }
    }
}

/*
 * Shows one mail item in its own window, rendered as HTML in a WebView2 control. DisplayEmail
 * keeps one window per key, the item's ToString result, in a static dictionary: it either brings
 * the existing window forward or creates one, shows it and registers it, and OnClosed removes the
 * entry. On load the WebView settings are initialized; once shown, the message is formatted into a
 * URI with the user's settings and opened. Messages posted by the page go to a handler built
 * around this form.
 */
using Zaltenor.Forms;
using Zaltenor.Mail;
using Zaltenor.MV.Mail;
using Microsoft.Web.WebView2.Core;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Zaltenor.MV.Ribbon
{
    public class MailFormInNewWindowEx : BaseForm, IMailDisplayForm
    {
        /// <summary>
        /// Created lazily by DisplayEmail; filled there and emptied as windows close.
        /// </summary>
        public static Dictionary<string, MailFormInNewWindowEx> _forms;
        private IMailItem _mailItem;
        private string _tmpPath;

        private readonly WebViewActionsHandler _webViewActionsHandler;

        private IContainer components;
        private Microsoft.Web.WebView2.WinForms.WebView2 webViewMsg;

        public IMailItem MailItem
        {
            get { return _mailItem; }
            set { _mailItem = value; }
        }

        public Microsoft.Web.WebView2.WinForms.WebView2 WebView2
        {
            get { return webViewMsg; }
        }

        public IContainer Components
        {
            get { return components; }
            set { components = value; }
        }

        public void DisplayMailItem(IMailItem mail, Form owner)
        {
            _mailItem = mail;
            // The window title is set from the subject before Show.
            this.Text = mail.Header.Subject;
            Show(owner);
        }

        public MailFormInNewWindowEx()
        {
            InitializeComponent();
            components = new Container();
            _webViewActionsHandler = new WebViewActionsHandler(this);
        }

        protected override async void OnLoad(EventArgs e)
        {
            // base.OnLoad, and so the Load event, runs only after this initialization finishes.
            await WebViewSettingsProvider.Initialize(webViewMsg);
            base.OnLoad(e);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            bool compressFiles = false;
            bool usePlainText = false;

            string dateFormat = "MM/dd/yyyy hh:mm:ss tt";
            string fontFamilyName = "";

            usePlainText = AppContext.Settings.UsePlainTextBody;
            dateFormat = AppContext.Settings.DateFormat;
            fontFamilyName = AppContext.Settings.FontFamilyName;

            // compressFiles stays false here; the other three values come from app settings.
            string uri = MailHTMLFormatter.FormatMessage(_mailItem, usePlainText, dateFormat, fontFamilyName, compressFiles);
            if (webViewMsg.CoreWebView2 == null)
            {
                // Setting Source lets the control create its core and navigate once ready, while
                // Navigate is used if the core already exists.
                webViewMsg.Source = new System.Uri(uri);
            } else
            {
                webViewMsg.CoreWebView2.Navigate(uri);
            }
        }

        public static void DisplayEmail(IMailItem item, Form owner)
        {
            if (_forms == null)
            {
                _forms = new Dictionary<string, MailFormInNewWindowEx>();
            }
            // For example, a second call for the same item finds its key, so the open window is
            // raised and no new form is made.
            if (_forms.ContainsKey(item.ToString()))
            {
                _forms[item.ToString()].BringToFront();
            }
            else
            {
                MailFormInNewWindowEx f = new MailFormInNewWindowEx();
                f.DisplayMailItem(item, owner);
                _forms.Add(item.ToString(), f);
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            if (_forms.ContainsKey(_mailItem.ToString()))
            {
                _forms.Remove(_mailItem.ToString());
            }
            base.OnClosed(e);
        }

        private void WebViewMsg_WebMessageReceived(object sender, CoreWebView2WebMessageReceivedEventArgs e)
        {
            _webViewActionsHandler.HandleMessage(sender, e);
        }

        private void WebViewMsg_NavigationCompleted(object sender, CoreWebView2NavigationCompletedEventArgs e)
        {
            // Deletes the temporary folder after navigation and clears the field, so each path is
            // cleaned once.
            if (!string.IsNullOrEmpty(_tmpPath))
            {
                Toys.TempFolder.CleanUp(_tmpPath);
                _tmpPath = null;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form

        private void InitializeComponent()
        {
            webViewMsg = new Microsoft.Web.WebView2.WinForms.WebView2();
            ((System.ComponentModel.ISupportInitialize)webViewMsg).BeginInit();
            SuspendLayout();
            // webViewMsg
            webViewMsg.CreationProperties = null;
            webViewMsg.DefaultBackgroundColor = Color.White;
            webViewMsg.Dock = DockStyle.Fill;
            webViewMsg.Location = new Point(0, 0);
            webViewMsg.Name = "webViewMsg";
            webViewMsg.Size = new Size(800, 450);
            webViewMsg.TabIndex = 0;
            webViewMsg.ZoomFactor = 1D;
            webViewMsg.NavigationCompleted += WebViewMsg_NavigationCompleted;
            webViewMsg.WebMessageReceived += WebViewMsg_WebMessageReceived;
            // MailFormInNewWindowEx
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(800, 450);
            Controls.Add(webViewMsg);
            Name = "MailFormInNewWindowEx";
            Text = "MailFormInNewWindowEx";
            ((System.ComponentModel.ISupportInitialize)webViewMsg).EndInit();
            ResumeLayout(false);
        }

        #endregion
    }
}

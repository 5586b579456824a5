/*
 * Hosts a WebView2 browser that shows one mail item at a time. ShowMessage stores the item,
 * formats it into a URL using the user's plain-text, date-format and font settings, and navigates
 * there, but only once CoreWebView2 is non-null. Messages posted from the page go to a
 * WebViewActionsHandler, and zoom changes are re-raised as WebViewZoomChanged. A context menu runs
 * attachment actions against the stored item. The constructor subscribes to the static
 * LocalizerContext update event, and Dispose unsubscribes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraBars;
using DevExpress.XtraRichEdit;

using Zaltenor.MV;
using Zaltenor.MV.Actions;
using Zaltenor.MV.Mail;
using Zaltenor.Mail;
using Zaltenor.Toys;
using Zaltenor.Forms;

using Microsoft.Web.WebView2.WinForms;
using System.Runtime.CompilerServices;
using Zaltenor.MV.Ribbon.Controls;
using Microsoft.Web.WebView2.Core;
using DevExpress.Utils.Menu;
namespace Zaltenor.MV.Ribbon
{
	internal class ucMailViewer : BaseControl, IMailDisplayForm
	{
		private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(typeof(ucMailViewer)); 

		private readonly MailHTMLFormatter _mailHTMLFormatter;
		private IMailItem _mailItem;
		/// <summary>
		/// A temporary folder path that the next completed navigation removes before resetting this
		/// field to null.
		/// </summary>
		private string _tmpPath;
		private readonly WebViewActionsHandler _webViewActionsHandler;

		public IMailItem MailItem
		{
			get { return _mailItem; }
		}


        public event EventHandler<double> WebViewZoomChanged;


        private void ApplyLocalization()
		{
			openToolStripMenuItem.Text = Localizer.ContextMenu_Open;
			openWithToolStripMenuItem.Text = Localizer.ContextMenu_OpenWith;
			saveToolStripMenuItem.Text = Localizer.ContextMenu_Save;
			saveAsToolStripMenuItem.Text = Localizer.ContextMenu_SaveAs;
			saveAllToolStripMenuItem.Text = Localizer.ContextMenu_SaveAll;
		}
		/// <summary>
		/// Because this is async void, callers can't await it: it returns at the first await, and
		/// exceptions surface on the synchronization context instead of reaching the caller.
		/// </summary>
		public async void InitWebView()
		{
			await WebViewSettingsProvider.Initialize(WebView2);
		}

		public ucMailViewer()
		{
			this.InitializeComponent();
			this._mailHTMLFormatter = new MailHTMLFormatter();

			// This event is static, so the subscription keeps the control reachable until Dispose
			// removes it.
			Zaltenor.Toys.LocalizerContext.EventUpdate += new System.EventHandler(this.LocalizerContext_EventUpdate);

			this.WebView2.WebMessageReceived += new EventHandler<CoreWebView2WebMessageReceivedEventArgs>(WebViewDisplayMessage_WebMessageReceived);
			this.WebView2.NavigationCompleted += new EventHandler<CoreWebView2NavigationCompletedEventArgs>(WebViewDisplayMessage_NavigationCompleted);
			this.WebView2.ZoomFactorChanged += new EventHandler<EventArgs>(WebViewDisplayMessage_ZoomFactorChanged);

            _webViewActionsHandler = new WebViewActionsHandler(this);
        }

        private void WebViewDisplayMessage_ZoomFactorChanged(object sender, EventArgs e)
        {
            // Passes the new factor as the event data, e.g. 1.25 after zooming to 125%.
            WebViewZoomChanged?.Invoke(this, WebView2.ZoomFactor);
        }

        public void Zoom(double zoomFactor)
        {
            // BeginInvoke queues the assignment on the UI thread and returns at once, so the zoom
            // may not be applied yet when Zoom returns. The ZoomFactor setter below assigns
            // directly, without this check.
            if (WebView2.InvokeRequired)
            {
                WebView2.BeginInvoke(new System.Action(() =>
                {
                    WebView2.ZoomFactor = zoomFactor;
                }));
            }
            else
            {
                WebView2.ZoomFactor = zoomFactor;
            }
        }

        public double ZoomFactor
        {
            get { return WebView2.ZoomFactor; }
            set { WebView2.ZoomFactor = value; }
        }

        protected override void Dispose(bool disposing)
		{
			this.WebView2.Visible = false;
			// A new delegate for the same instance and method compares equal, so this removes the
			// constructor's subscription.
			Zaltenor.Toys.LocalizerContext.EventUpdate -= new System.EventHandler(this.LocalizerContext_EventUpdate);

			if(disposing && this.Components != null)
			{
				this.Components.Dispose();
			}

			base.Dispose(disposing);
		}

		private void LocalizerContext_EventUpdate(object sender, System.EventArgs e)
		{
			if (!this.DesignMode)
			{
				this.ApplyLocalization();
			}
		}

		private void WebViewDisplayMessage_NavigationCompleted(object sender, CoreWebView2NavigationCompletedEventArgs e)
		{
			// Clearing the field afterwards keeps later navigations from removing the same folder
			// again.
			if (!String.IsNullOrEmpty(this._tmpPath))
			{
				TempFolder.CleanUp(this._tmpPath);
				this._tmpPath = null;
			}
		}
		private void WebViewDisplayMessage_WebMessageReceived(object sender, CoreWebView2WebMessageReceivedEventArgs e)
		{
			try
			{
				_webViewActionsHandler.HandleMessage(sender, e);
			}
			catch (Exception ex)
			{
				Log.Error("Error processing web message from webView2.", ex);
				// Logged here, then propagated back to the WebView2 event raiser.
				throw ex;
			}
		}
		protected override void LookAndFeelStyleChanged()
		{
			base.LookAndFeelStyleChanged();
		}

		public void ShowSearchDialog()
		{
			// Focus comes first so the simulated Ctrl+F keystroke reaches the browser and not
			// another control.
			this.WebView2.Focus();
			SendKeys.Send("^f");
		}

		public void HideSearch()
		{
			this.WebView2.Focus();
			SendKeys.Send("{ESC}");
		}

		internal void ShowMessage(IMailItem mail)
		{
			// Stored before navigating, so the attachment menu acts on this item even when
			// CoreWebView2 isn't ready yet.
			this._mailItem = mail;

			bool usePlainText = false;
			string dateFormat = "MM/dd/yyyy hh:mm:ss tt";
			string fontFamilyName = "";
			
			usePlainText = AppContext.Settings.UsePlainTextBody;
			dateFormat = AppContext.Settings.DateFormat;
			fontFamilyName = AppContext.Settings.FontFamilyName;

			// A null mail navigates to about:blank, which clears the previous message.
			string url = (mail == null ? "about:blank" : MailHTMLFormatter.FormatMessage(mail, usePlainText, dateFormat, fontFamilyName, true));

			if (WebView2.CoreWebView2 != null)
			{
				this.WebView2.CoreWebView2.Navigate(url);
			}
		}


		private void OpenToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			// Tag must hold the attachment index as a boxed int. Anything else, including null,
			// throws on the unboxing cast.
			ProcessAttachment(OpenAttachmentType.Open, (int)contextMenuStripAttachment.Tag);
		}

		private void OpenWithToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			ProcessAttachment(OpenAttachmentType.OpenWith, (int)contextMenuStripAttachment.Tag);
		}

		private void SaveToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			ProcessAttachment(OpenAttachmentType.Save, (int)(contextMenuStripAttachment.Tag));
		}

		private void SaveAsToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			ProcessAttachment(OpenAttachmentType.SaveAs, (int)(contextMenuStripAttachment.Tag));
		}

		private void SaveAllToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			ProcessAttachment(Actions.OpenAttachmentType.SaveAll);
		}

		private void ProcessAttachment(OpenAttachmentType type, int attindex)
		{
			// Out-of-range indexes are ignored. With AttachmentCount 3, indexes 0 to 2 run the
			// action, while -1 or 3 do nothing.
			if (attindex >= 0 && attindex < this.MailItem.AttachmentCount)
			{
				new ActionProcessAttachment(this.MailItem, attindex, type).Run();
			}
		}
		private void ProcessAttachment(OpenAttachmentType type)
		{
			new ActionProcessAttachment(this.MailItem, type).Run();
		}

		/// <summary>
		/// The panel fills the control and the WebView2 fills the panel. The context menu is
		/// created with the components container, so Dispose releases it along with Components.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.openToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.openWithToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
			this.saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.saveAsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.saveAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
			this.webViewDisplayMessage = new Microsoft.Web.WebView2.WinForms.WebView2();
			((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
			this.panelControl1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.WebView2)).BeginInit();
			this.contextMenuStripAttachment = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.contextMenuStripAttachment.SuspendLayout();
			this.SuspendLayout();
            // 
            // panelControl1
            // 
            this.panelControl1.Controls.Add(this.WebView2);
            this.panelControl1.Location = new System.Drawing.Point(0, 0);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new System.Drawing.Size(200, 100);
            this.panelControl1.TabIndex = 1;

            this.panelControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            // 
            // webViewDisplayMessage
            // 
            this.WebView2.CreationProperties = null;
            this.WebView2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.WebView2.Location = new System.Drawing.Point(2, 2);
            this.WebView2.Name = "webViewDisplayMessage";
            this.WebView2.TabIndex = 0;
            this.WebView2.ZoomFactor = 1D;
            // 
            // contextMenuStripAttachment
            // 
            this.contextMenuStripAttachment.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                                                                                                     this.openToolStripMenuItem,
                                                                                                     this.openWithToolStripMenuItem,
                                                                                                     this.toolStripMenuItem2,
                                                                                                     this.saveToolStripMenuItem,
                                                                                                     this.saveAsToolStripMenuItem,
                                                                                                     this.saveAllToolStripMenuItem});
            this.contextMenuStripAttachment.Name = "contextMenuStripAttachment";
            this.contextMenuStripAttachment.Size = new System.Drawing.Size(138, 120);
            // 
            // openToolStripMenuItem
            // 
            this.openToolStripMenuItem.Name = "openToolStripMenuItem";
            this.openToolStripMenuItem.Size = new System.Drawing.Size(137, 22);
            this.openToolStripMenuItem.Text = "Open";
            this.openToolStripMenuItem.Click += new System.EventHandler(this.OpenToolStripMenuItem_Click);
            // 
            // openWithToolStripMenuItem
            // 
            this.openWithToolStripMenuItem.Name = "openWithToolStripMenuItem";
            this.openWithToolStripMenuItem.Size = new System.Drawing.Size(137, 22);
            this.openWithToolStripMenuItem.Text = "Open With...";
            this.openWithToolStripMenuItem.Click += new System.EventHandler(this.OpenWithToolStripMenuItem_Click);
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
            this.saveToolStripMenuItem.Click += new System.EventHandler(this.SaveToolStripMenuItem_Click);
            // 
            // saveAsToolStripMenuItem
            // 
            this.saveAsToolStripMenuItem.Name = "saveAsToolStripMenuItem";
            this.saveAsToolStripMenuItem.Size = new System.Drawing.Size(137, 22);
            this.saveAsToolStripMenuItem.Text = "Save As...";
            this.saveAsToolStripMenuItem.Click += new System.EventHandler(this.SaveAsToolStripMenuItem_Click);
            // 
            // saveAllToolStripMenuItem
            // 
            this.saveAllToolStripMenuItem.Name = "saveAllToolStripMenuItem";
            this.saveAllToolStripMenuItem.Size = new System.Drawing.Size(137, 22);
            this.saveAllToolStripMenuItem.Text = "Save All";
            this.saveAllToolStripMenuItem.Click += new System.EventHandler(this.SaveAllToolStripMenuItem_Click);
            // 
            // ucMailViewer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelControl1);
            this.Name = "ucMailViewer";
            this.Size = new System.Drawing.Size(373, 187);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.WebView2)).EndInit();
            this.contextMenuStripAttachment.ResumeLayout(false);
            this.ResumeLayout(false);

		}

		public System.ComponentModel.IContainer Components { get { return this.components; } }
		public Microsoft.Web.WebView2.WinForms.WebView2 WebView2 { get { return this.webViewDisplayMessage; } }

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ContextMenuStrip contextMenuStripAttachment;
		private System.Windows.Forms.ToolStripMenuItem openToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem openWithToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem saveToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem saveAsToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
		private System.Windows.Forms.ToolStripMenuItem saveAllToolStripMenuItem;
		private DevExpress.XtraEditors.PanelControl panelControl1;
		private Microsoft.Web.WebView2.WinForms.WebView2 webViewDisplayMessage;
	}
}

/*
 * Hosts a WebBrowser inside a user control that shows HTML strings passed to Deploy and passes
 * browser activity out through its own events. Deploy stops the browser, allows exactly one
 * navigation and sets DocumentText. The Navigating handler lets that one navigation through and
 * cancels every later one until the next Deploy, so links in the shown HTML don't leave the page.
 * On each completed load, the context-menu hook and the custom UI handler are installed once per
 * document, DeployCompleted is raised and the drag-start handler is attached. PreferSize measures
 * the body's scroll rectangle and resizes both the browser and the control to fit the content
 * height.
 */
using Zaltenor.MV.Helpers;
using Zaltenor.Toys;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Zaltenor.MV.Controls
{    
    class HTMLViewerControl : UserControl
    {
        bool _allow_navigate;
        /// <summary>
        /// True while the navigation caused by setting DocumentText is still expected;
        /// webBrowser_Navigating clears it on that navigation and cancels all others until
        /// _ApplyDocument sets it again.
        /// </summary>
        bool _allow_cur_nav = true;
        /// <summary>
        /// False until the first DocumentCompleted of the current document has hooked the
        /// context-menu and UI handlers; _ApplyDocument resets it.
        /// </summary>
        bool _initialized;

        /// <summary>
        /// Markup that Clear deploys; its body has no inner text, so Blanked reports true once it
        /// has loaded.
        /// </summary>
        const string _blank_html = "<HTML></HTML>";

        // Set browser elements and commands feature constants
        private const int FEATURE_DISABLE_NAVIGATION_SOUNDS = 21;
        /// <summary>
        /// Applies the feature to the current process only.
        /// </summary>
        private const int SET_FEATURE_ON_PROCESS = 0x00000002;  // .NET WebBrowserControl app

        /// <summary>
        /// P/Invoke into urlmon; with PreserveSig the HRESULT comes back as an int, which
        /// DisableClickSounds ignores.
        /// </summary>
        [DllImport("urlmon.dll")]
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Error)]
        static extern int CoInternetSetFeatureEnabled(int FeatureEntry,
             [MarshalAs(UnmanagedType.U4)] int dwFlags, bool fEnable);

        private IContainer components;
        private WebBrowser webBrowser;

        /// <summary>
        /// Size that PreferSize returns when there is no document, no body or no text, or when
        /// measuring throws; it is 0 by 0 unless a caller changes it.
        /// </summary>
        public Size DefaultClearSize = new Size(0, 0);

        public event EventHandler<WebBrowserNavigatingEventArgs> Navigating;
        public event EventHandler<HtmlElementEventArgs> ContextMenuShowing;
        public event HTMLViewerElementEventHandler DragAndDropBegin;
        public event EventHandler DeployCompleted;

        /// <summary>
        /// Runs in every instance's constructor and sets a process-wide feature; any exception,
        /// such as the entry point failing to load, is swallowed so that construction still
        /// finishes.
        /// </summary>
        static void DisableClickSounds()
        {
            // HTML Element Sounds on Navigation
            try
            {
                CoInternetSetFeatureEnabled(FEATURE_DISABLE_NAVIGATION_SOUNDS, SET_FEATURE_ON_PROCESS, true);
            }
            catch
            {
            }
        }

 
        public HTMLViewerControl()
        {
            InitializeComponent();

            DisableClickSounds();

            // Outside design mode, keyboard shortcuts and dropping onto the browser are turned
            // off, and navigation is routed through webBrowser_Navigating.
            if (!Context.DesignMode)
            {
                webBrowser.WebBrowserShortcutsEnabled = false;
                webBrowser.AllowWebBrowserDrop = false;
                webBrowser.Navigating += new WebBrowserNavigatingEventHandler(webBrowser_Navigating);
            }
        }

        #region Properies
        public WebBrowser WebBrowser { get { return webBrowser; } }

        /// <summary>
        /// True when there is no document, no body, or body text that is null or empty, so markup
        /// with only images or other non-text content counts as blank.
        /// </summary>
        public bool Blanked
        {
            get 
            { 
                bool blank = true;
                HtmlDocument doc = webBrowser.Document;
                if (null != doc)
                {
                    var body = webBrowser.Document.Body;
                    if (body != null && !string.IsNullOrEmpty(body.InnerText))
                        blank = false;
                }
                return blank;
            }
        }

        public bool AllowNavigate { get { return _allow_navigate; } set { _allow_navigate = value; } }

        #endregion

        #region Public Interface Methods

        /// <summary>
        /// Loading is asynchronous; callers should wait for DeployCompleted before measuring or
        /// querying elements.
        /// </summary>
        public void Deploy(string html)
        {
            _ApplyDocument(html);
        }

        public void Clear()
        {
            Deploy(_blank_html);
        }

        /// <summary>
        /// This getter has side effects. It first shrinks the browser to 30 pixels so the scroll
        /// rectangle is not held at the browser's current, larger height. It then sets both browser
        /// and control height to the content height plus the top and bottom margins. Example: a 400
        /// by 120 scroll rectangle with margins of 3 on each side gives both heights as 126 and
        /// returns 406 by 126.
        /// </summary>
        public Size PreferSize
        {
            get
            {
                if (webBrowser == null)
                    return DefaultClearSize;

                if (null == webBrowser.Document)
                    return DefaultClearSize;

                webBrowser.Height = 30;

                var body = webBrowser.Document.Body;

                // Returning here leaves the browser at the 30-pixel height set above.
                if (null == body || Blanked)
                    return DefaultClearSize;

                Rectangle rect;
                Padding margin;
                // These reads reach into the COM document and can throw; a failure is traced and
                // the default size is returned.
                try
                {
                    rect = body.ScrollRectangle;
                    margin = webBrowser.Margin;
                }
                catch(Exception exc)
                {
                    Tracer.TraceException(exc);
                    return DefaultClearSize;
                }

                // Correct browser size
                var totHeight = rect.Height + margin.Top + margin.Bottom;
                
                webBrowser.Height = totHeight;
                this.Height = totHeight;

                return new Size(rect.Width + margin.Left + margin.Right, totHeight);
            }

        }

        /// <summary>
        /// Returns null when no document is loaded or when no element lies at the point, which is
        /// in the browser's client coordinates.
        /// </summary>
        public HtmlElement GetHtmlElementByPoint(Point point)
        {
            HtmlElement elem = null;
            if (null != webBrowser.Document)
                elem = webBrowser.Document.GetElementFromPoint(point);

            return elem;
        }

        #endregion

        #region Private methods

        private void _ApplyDocument(string html)
        {
            // Stop ends any load still in progress. The one-navigation allowance is reopened
            // because setting DocumentText itself navigates, and webBrowser_Navigating must let
            // that navigation through.
            webBrowser.Stop();
            _allow_cur_nav = true;
            // Each document is new, so its context-menu and UI handlers are hooked again.
            _initialized = false;
            webBrowser.DocumentText = html;
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// The context-menu handler and UI handler are hooked on the first completed load of each
        /// deployed document. The drag-start handler is attached on every load, after
        /// DeployCompleted has been raised.
        /// </summary>
        private void webBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            if (!_initialized)
            {
                webBrowser.Document.ContextMenuShowing += new HtmlElementEventHandler(Document_ContextMenuShowing);

                // If the DOM document does not implement the custom interface, the browser keeps
                // its default UI handling.
                var custdoc = webBrowser.Document.DomDocument as InterfacesCustomHTML.ICustomDoc;
                if (custdoc != null) 
                    custdoc.SetUIHandler(new ImplCustomDoc());
                _initialized = true;
            }

            if (DeployCompleted != null)
                DeployCompleted(this, new EventArgs());

            webBrowser.Document.AttachEventHandler("ondragstart", new EventHandler(Document_DoDragAndDrop));
        }

        /// <summary>
        /// Lets one navigation through after each _ApplyDocument (the one caused by setting
        /// DocumentText) and cancels the rest, such as a click on a link in the shown HTML.
        /// Navigating subscribers see every navigation, including cancelled ones, with e.Cancel
        /// already set, and they can change it.
        /// </summary>
        private void webBrowser_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            if(_allow_cur_nav)
            {
                _allow_cur_nav = false;
            }
            else
            {
                e.Cancel = true;
            }

            if (Navigating != null)
                Navigating(this, e);
        }

        private void Document_ContextMenuShowing(object sender, HtmlElementEventArgs e)
        {
            if (ContextMenuShowing != null)
                ContextMenuShowing(this, e);
        }

        /// <summary>
        /// Passes the ondragstart event arguments first and the document's currently active element
        /// second.
        /// </summary>
        private void Document_DoDragAndDrop(object sender, EventArgs e)
        {
            if (DragAndDropBegin != null)
                DragAndDropBegin(e, this.webBrowser.Document.ActiveElement);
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

        /// <summary>
        /// The browser is docked to the top rather than filling the control, so it keeps the height
        /// that PreferSize gives it; scrollbars and the built-in context menu are off.
        /// </summary>
        private void InitializeComponent()
        {
            this.webBrowser = new WebBrowser();
            this.SuspendLayout();
            // 
            // webBrowser
            // 
            this.webBrowser.AllowWebBrowserDrop = false;
            this.webBrowser.Dock = DockStyle.Top;
            this.webBrowser.IsWebBrowserContextMenuEnabled = false;
            this.webBrowser.Location = new Point(0, 0);
            this.webBrowser.MinimumSize = new Size(20, 20);
            this.webBrowser.Name = "webBrowser";
            this.webBrowser.ScrollBarsEnabled = false;
            this.webBrowser.Size = new Size(454, 386);
            this.webBrowser.TabIndex = 0;
            this.webBrowser.WebBrowserShortcutsEnabled = false;
            this.webBrowser.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(this.webBrowser_DocumentCompleted);
            // 
            // HTMLViewerControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.webBrowser);
            this.BackColor = Color.White;
            this.Name = "HTMLViewerControl";
            this.Size = new Size(454, 386);
            this.ResumeLayout(false);

        }
        #endregion
    }

    /// <summary>
    /// Document host UI handler installed on each deployed document; methods that return E_NOTIMPL
    /// leave the browser's default behaviour in place.
    /// </summary>
    class ImplCustomDoc : InterfacesCustomHTML.IDocHostUIHandler
    {
        /// <summary>
        /// Returning S_OK tells the browser the host has handled the context menu, so the browser's
        /// own menu is not shown.
        /// </summary>
        public InterfacesCustomHTML.HRESULT ShowContextMenu(uint dwID, ref System.IntPtr ppt, object pcmdtReserved, object pdispReserved)
        {
            return InterfacesCustomHTML.HRESULT.S_OK;
        }

        /// <summary>
        /// Asks the browser for no 3D border and no scrollbars in the hosted document.
        /// </summary>
        public InterfacesCustomHTML.HRESULT GetHostInfo(ref InterfacesCustomHTML.DOCHOSTUIINFO pInfo)
        {
            pInfo.Flags = (uint)(InterfacesCustomHTML.DOCHOSTUIFLAG.DOCHOSTUIFLAG_NO3DBORDER | InterfacesCustomHTML.DOCHOSTUIFLAG.DOCHOSTUIFLAG_SCROLL_NO);
            return InterfacesCustomHTML.HRESULT.S_OK;
        }

        public InterfacesCustomHTML.HRESULT ShowUI(uint dwID, System.IntPtr pActiveObject, System.IntPtr pCommandTarget, System.IntPtr pFrame, System.IntPtr pDoc)
        {
            return InterfacesCustomHTML.HRESULT.E_NOTIMPL;
        }

        public InterfacesCustomHTML.HRESULT HideUI()
        {
            return InterfacesCustomHTML.HRESULT.E_NOTIMPL;
        }

        public InterfacesCustomHTML.HRESULT UpdateUI()
        {
            return InterfacesCustomHTML.HRESULT.E_NOTIMPL;
        }

        public InterfacesCustomHTML.HRESULT EnableModeless(int fEnable)
        {
            return InterfacesCustomHTML.HRESULT.E_NOTIMPL;
        }

        public InterfacesCustomHTML.HRESULT OnDocWindowActivate(int fActivate)
        {
            return InterfacesCustomHTML.HRESULT.E_NOTIMPL;
        }

        public InterfacesCustomHTML.HRESULT OnFrameWindowActivate(int fActivate)
        {
            return InterfacesCustomHTML.HRESULT.E_NOTIMPL;
        }

        public InterfacesCustomHTML.HRESULT ResizeBorder(ref System.IntPtr prcBorder, System.IntPtr pUIWindow, int fRameWindow)
        {
            return InterfacesCustomHTML.HRESULT.E_NOTIMPL;
        }

        public InterfacesCustomHTML.HRESULT TranslateAccelerator(ref InterfacesCustomHTML.tagMSG lpmsg, ref System.Guid pguidCmdGroup, uint nCmdID)
        {
            return InterfacesCustomHTML.HRESULT.E_NOTIMPL;
        }

        public InterfacesCustomHTML.HRESULT GetOptionKeyPath(ref string pchKey, uint dw)
        {
            return InterfacesCustomHTML.HRESULT.E_NOTIMPL;
        }

        /// <summary>
        /// Returns S_OK with a null drop target.
        /// </summary>
        public InterfacesCustomHTML.HRESULT GetDropTarget(System.IntPtr pDropTarget, out System.IntPtr ppDropTarget)
        {
            ppDropTarget = System.IntPtr.Zero;
            return InterfacesCustomHTML.HRESULT.S_OK;
        }

        public InterfacesCustomHTML.HRESULT GetExternal(ref object ppDispatch)
        {
            return InterfacesCustomHTML.HRESULT.E_NOTIMPL;
        }

        public InterfacesCustomHTML.HRESULT TranslateUrl(uint dwTranslate, ref System.UInt16 pchURLIn, System.IntPtr ppchURLOut)
        {
            return InterfacesCustomHTML.HRESULT.E_NOTIMPL;
        }

        public InterfacesCustomHTML.HRESULT FilterDataObject(System.IntPtr pDO, ref System.IntPtr ppDORet)
        {
            return InterfacesCustomHTML.HRESULT.E_NOTIMPL;
        }
    }
}

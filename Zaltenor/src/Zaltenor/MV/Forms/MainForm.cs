/*
 * Runs the viewer's main window. The explorer tree, favourites tree and mail list sit in
 * DevExpress dock panels around the message viewer, under menu, tool and status bars. Opening a
 * folder, a favourite or a dropped link or file clears the shared mail list and hands an IJob to
 * RunJobAsync. Its BackgroundWorker passes header batches and progress back through
 * ProgressChanged and finishes in RunWorkerCompleted. Shorter work runs as Action objects, and
 * their static ActionManager events drive the status bar and the Stop button. Callers must run
 * Init between construction and Run; Load restores the window, bar and dock layout, and every
 * close goes through _Close, which saves them again.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Windows.Forms;
using System.IO;
using System.ComponentModel;

using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.Utils;
using DevExpress.Utils.Internal;
using DevExpress.LookAndFeel;

using MyControl = System.Windows.Forms.Control;
using MySuperToolTip = DevExpress.Utils.SuperToolTip;
using MyToolTipItem = DevExpress.Utils.ToolTipItem;
using MyToolTipTitleItem = DevExpress.Utils.ToolTipTitleItem;

using Zaltenor.MV;
using Zaltenor.MV.Mail;
using Zaltenor.MessageViewer.License;
using Zaltenor.MV.Actions;
using Zaltenor.MV.Controls;
using Zaltenor.MV.Interfaces;

using Zaltenor.Toys;
using Zaltenor.Forms;
using Context = Zaltenor.Toys.Context;
using Zaltenor.Mail;
using Zaltenor.Export;
using Zaltenor.MV.Jobs;

using MyMailHeader = Zaltenor.Mail.MailHeader;
using MyMailLink = Zaltenor.Mail.MailLink;
using MyMediaResourceLink = Zaltenor.Mail.MediaResourceLink;
using DevExpress.XtraBars.Ribbon;
using Zaltenor.MV.Ribbon;

using Zaltenor.MV.Ribbon.Controls;
using Zaltenor.MV.Detail;
using System.Runtime.InteropServices;
using DevExpress.XtraEditors.Controls;
using Windows.UI.ViewManagement;

namespace Zaltenor.MV.Forms
{
    /// <summary>
    /// Main window: the explorer tree, favourites tree and mail list are docked around the message
    /// viewer, with menu, tool and status bars. It reports status through IViewerStatus and runs
    /// background jobs one at a time.
    /// </summary>
    internal class MainForm : BaseForm, IViewerStatus, IViewer, IAppModule
    {
        /// <summary>
        /// The job run by the current worker; null when none was started or after a stop.
        /// </summary>
        private IJob executingJob;
        /// <summary>
        /// Static, so the welcome mail appears at most once per process.
        /// </summary>
        private static bool _welcomeShown = false;
        /// <summary>
        /// Holds at most one progress form. BeginProgressForm disposes any previous one before
        /// creating the next, and CancelProgressForm resets this field to null. The
        /// ProgressStatusEventArgs branch of backgroundWorker_ProgressChanged forwards each status
        /// to it.
        /// </summary>
        private ProgressForm progressForm;
        /// <summary>
        /// Built in the constructor from the status bar zoom track bar and the message viewer. The
        /// designer gives that track bar a range of 1 to 20 and a start value of 10. No other
        /// member of this class reads the field.
        /// </summary>
        private ZoomManager zoomManager;

        /// <summary>
        /// var for searching...
        /// </summary>
        private String _searchText = String.Empty;

        /// <summary>
        /// Written only by the ShownMail setter. It is null when no mail is shown or when loading
        /// the last one failed, and _UpdateTitle reads it to build the window caption.
        /// </summary>
        private MyMailHeader _mail_info = null;//hold current mail info

        #region Exports

        /// <summary>
        /// Backing field of CurrentProfile. LoadExport fills it from ExportManager, and it stays
        /// null when ExportManager lists no profiles.
        /// </summary>
        private ExportProfile _current_profile = null;

        #endregion

        /// <summary>
        /// Empty until logging is started, which also enables opening the log file.
        /// </summary>
        private string _log_file = String.Empty;


        #region Status bar
        /// <summary>
        /// This is a Windows Forms timer, so Tick runs on the UI thread and can touch the status
        /// bar directly. _InitStatusBar sets its interval and subscribes to Tick. _UpdateStatusInfo
        /// starts it only while temporary text is on show.
        /// </summary>
        private System.Windows.Forms.Timer _statusInfoTimer = new System.Windows.Forms.Timer();

        /// <summary>
        /// Temporary text shown over _statusInfoStat until the timer clears it.
        /// </summary>
        private string _statusInfoTemp = "";
        /// <summary>
        /// Permanent status text. It shows whenever no temporary text is pending and comes back
        /// after the timer clears the temporary text.
        /// </summary>
        private string _statusInfoStat = "";

        /// <summary>
        /// Status action glyphs are scaled to this size.
        /// </summary>
        private static int _glyphX = 12;
        /// <summary>
        /// Paired with _glyphX and passed with it to ImageHelper.AdaptToSize. Both fields are
        /// static, so every MainForm instance uses the same 12 by 12 size.
        /// </summary>
        private static int _glyphY = 12;

        /// <summary>
        /// Assigns only on change, so the status item is not updated needlessly.
        /// </summary>
        public string StatusActionText
        {
            // Returns the caption currently on the action status item. After _InitStatusBar has
            // run, this is an empty string, not the designer placeholder.
            get
            { return this.barItem_ActionStatusBar.Caption; }
            set
            {
                if (value != this.barItem_ActionStatusBar.Caption)
                    this.barItem_ActionStatusBar.Caption = value;
            }
        }

        public Image StatusActionImage
        {
            get
            { return this.barItem_ActionStatusBar.Glyph; }
            set
            {
                // The comparison is against the stored glyph, which is the result of
                // ImageHelper.AdaptToSize at 12 by 12 (_glyphX, _glyphY), not the image passed in.
                if (!ReferenceEquals(value, this.barItem_ActionStatusBar.Glyph))
                    this.barItem_ActionStatusBar.Glyph = ImageHelper.AdaptToSize(value, _glyphX, _glyphY);
            }
        }

        public void SetProgressStatus(long total, long step)
        {
            // Hides the bar when nothing is measured or the work is done, e.g. total 0, or step 10
            // of total 10. Otherwise the bar shows, and for total 200 and step 50 it reads 25%
            // because PercentView is on.
            if (total <= 0 || step >= total)
            {
                // The spacer is a blank 70 pixel static item, the same width as the 70 pixel
                // progress editor. Swapping one for the other keeps the status info text in the
                // same place whether or not progress is shown.
                this.barItem_ProgressSpace.Visibility = BarItemVisibility.Always;
                this.barItem_StatusProgressBar.Visibility = BarItemVisibility.Never;
            }
            else
            {
                this.barItem_ProgressSpace.Visibility = BarItemVisibility.Never;
                this.barItem_StatusProgressBar.Visibility = BarItemVisibility.Always;
                // Maximum is set before the value so the step is measured against the new range.
                // The cast to int is unchecked, so a total above int.MaxValue does not keep its
                // value.
                this.repositoryItemProgressBar.Maximum = (int)total;
                // EditValue receives the step as a long. When the method reaches this branch, step
                // is below total, so step fits in an int whenever total does.
                this.barItem_StatusProgressBar.EditValue = step;
            }
        }

        /// <summary>
        /// Temporary text overrides the permanent text until the timer clears it. Stopping the
        /// timer first gives each new temporary message the full interval.
        /// </summary>
        public void SetStatusInfoText(string text, bool temporary)
        {
            this._statusInfoTimer.Stop();

            if (temporary)
            {
                this._statusInfoTemp = text;
            }
            else
            {
                // Setting permanent text also drops any pending temporary text, so the new text
                // shows at once.
                this._statusInfoTemp = "";
                this._statusInfoStat = text;
            }

            // Applies the new state at once. For example, temporary "Saved" over permanent "Ready"
            // shows "Saved". The timer then starts, and its tick brings "Ready" back.
            this._UpdateStatusInfo();
        }

        /// <summary>
        /// Unlike SetActionStatus, this overload never touches the status glyph. A null status
        /// clears only the text and hides the progress bar.
        /// </summary>
        public void SetProgressStatus(ProgressStatus status)
        {
            if (status == null)
            {
                this.StatusActionText = "";
                this.SetProgressStatus(0, 0);
                return;
            }
            else
            {
                this.StatusActionText = status.Text;
                this.SetProgressStatus(status.Total, status.Step);
                return;
            }
        }

        /// <summary>
        /// The three ActionManager handlers call this with ActionManager.CurrentAction, not with
        /// the action named in the event arguments. The bar therefore always shows whichever action
        /// the manager reports as current.
        /// </summary>
        public void SetActionStatus(Zaltenor.Toys.Action action)
        {
            // A null or not yet started action clears text, image and progress together.
            if ((action == null) || !action.Started)
            {
                this.StatusActionText = "";
                this.StatusActionImage = null;
                this.SetProgressStatus(0, 0);
                return;
            }

            // Progress text, when the action reports one, replaces the action title.
            if (!string.IsNullOrEmpty(action.Progress.Text))
                this.StatusActionText = action.Progress.Text;
            else
                this.StatusActionText = action.Title;

            // Goes through the StatusActionImage setter, so the action's image is scaled to 12 by
            // 12 before it reaches the status item.
            this.StatusActionImage = action.Image;
            this.SetProgressStatus(action.Progress.Total, action.Progress.Step);
        }

        /// <summary>
        /// Init calls this once, after _UpdateTitle and before _InitBarItems. A second call would
        /// attach the three ActionManager handlers and the Tick handler again, and each event would
        /// then update the bar twice.
        /// </summary>
        private void _InitStatusBar()
        {
            this._statusInfoTimer.Tick += new EventHandler(this._StatusInfoTimer_Tick);
            // Timer.Interval is in milliseconds and must be at least 1, so the setting has to be
            // positive.
            this._statusInfoTimer.Interval = AppContext.Settings.WaitBeforeInfoClearTimeout;

            this.repositoryItemProgressBar.ShowTitle = true;
            this.repositoryItemProgressBar.PercentView = true;

            // These handlers and the two added in _InitBarItems are attached to static
            // ActionManager events, so both sets run for every start and stop.
            ActionManager.EventActionStarted += _ActionManagerStatus_EventActionStarted;
            ActionManager.EventActionStoped += _ActionManagerStatus_EventActionStoped;
            ActionManager.EventReportProgress += _ActionManager_EventReportProgress;

            // This reset also replaces the designer placeholder captions, such as
            // "_ActionStatusBar" and "_StatusInfoBar", with empty text, and hides the progress bar
            // behind its spacer.
            this.StatusActionText = "";
            this.StatusActionImage = null;
            this.SetProgressStatus(0, 0);
            // Empty temporary text does not start the timer.
            this.SetStatusInfoText("", false);
            this.SetStatusInfoText("", true);
        }

        /// <summary>
        /// Stops itself first, so each temporary message causes exactly one tick, one interval
        /// after it was shown.
        /// </summary>
        private void _StatusInfoTimer_Tick(object sender, EventArgs e)
        {
            this._statusInfoTimer.Stop();
            this._statusInfoTemp = "";
            this._UpdateStatusInfo();
        }

        /// <summary>
        /// Chooses the text by priority: temporary text, then permanent text, then empty. It also
        /// restarts the timer whenever temporary text is the one shown.
        /// </summary>
        private void _UpdateStatusInfo()
        {
            string text;

            // The timer runs only while temporary text is displayed. Its tick clears that text and
            // falls back to the permanent text, or to empty.
            if (!string.IsNullOrEmpty(this._statusInfoTemp))
            {
                text = this._statusInfoTemp;
                this._statusInfoTimer.Start();
            }
            else if (!string.IsNullOrEmpty(this._statusInfoStat))
            {
                text = this._statusInfoStat;
            }
            else
            {
                text = "";
            }

            // The caption is written only when it changes, so repeated calls with the same text
            // leave the status item alone.
            if (text != this.barItem_StatusInfoBar.Caption)
                this.barItem_StatusInfoBar.Caption = text;
        }

        /// <summary>
        /// Each progress report refreshes text, glyph and bar from the current action, then calls
        /// Context.Yield before returning to the reporter.
        /// </summary>
        private void _ActionManager_EventReportProgress(object sender, ActionEventArgs e)
        {
            this.SetActionStatus(ActionManager.CurrentAction);
            Context.Yield();
        }

        private void _ActionManagerStatus_EventActionStoped(object sender, ActionEventArgs e)
        {
            this.SetActionStatus(ActionManager.CurrentAction);
        }

        private void _ActionManagerStatus_EventActionStarted(object sender, ActionEventArgs e)
        {
            this.SetActionStatus(ActionManager.CurrentAction);
        }
        #endregion

        public MainForm()
        {
            // Runs before InitializeComponent so the default font is in place before the designer
            // creates the controls.
            this.ApplyDefaultFont();

            this.InitializeComponent();
            // barManager1 exists only after InitializeComponent, as do beiZoom and messageViewer1
            // used below.
            this.GlobalBarManager = this.barManager1;

            // zoom toolbar
            var processor = new ZoomInfoProcessor(this.beiZoom.Manager, this.messageViewer1);
            // ZoomManager links the processor to beiZoom, so the track bar value and the viewer
            // zoom are handled together from here on.
            this.zoomManager = new ZoomManager(processor, this.beiZoom);

            // The setting is copied once at construction. A later change to
            // AppContext.Settings.OpenPSTWithExplorerTree does not reach the favourites tree
            // through this form.
            this.favoritesTree1.OpenPSTWithExplorerTree = AppContext.Settings.OpenPSTWithExplorerTree;

            // _dialog is created by its field initializer before this constructor body runs.
            this._dialog.Owner = this;

            // The icon is assigned at run time from the MV resources, after InitializeComponent
            // has set IconOptions.Icon from the form's own resources.
            this.Icon = MV.Properties.Resources.MessageViewer;
        }

        // handler for mail items from windows: this viwer can't handle them
        public IOpenFileFromWindowsHandler OpenFileFromWindowsHandler
        {
            get { return null; }
        }

        /// <summary>
        /// Both the getter and _ActiveMail return the header last shown successfully, or null.
        /// </summary>
        public MyMailHeader ShownMail
        {
            get { return _mail_info; }
            set
            {
                // The previous cursor is restored in finally, on success and on failure.
                Cursor c = Cursor.Current;

                try
                {
                    Cursor.Current = Cursors.AppStarting;

                    IMailItem message_item = null;
                    // A null value clears the viewer. A failing load is traced as a warning and
                    // leaves no mail shown, without refreshing the title or the bars.
                    if (value != null)
                    {
                        // The header is wrapped in a MessageMailItem for the viewer. If building
                        // the item throws, the catch below clears the viewer and the field.
                        message_item = new MessageMailItem(value);
                    }

                    if (message_item != null)
                    {
                        // _mail_info changes only after ShowMessage returns. _UpdateTitle and
                        // _UpdateBarsAfterSelection, which read it through ShownMail, therefore
                        // see the new mail.
                        this.messageViewer1.ShowMessage(message_item);
                        _mail_info = value;

                        _UpdateTitle();
                        _UpdateBarsAfterSelection();
                        message_item = null;// file may be locked until free
                    }
                    else
                    {
                        // This is the null value path. The viewer is emptied, the caption goes
                        // back to the product name alone, and the bars are recalculated for no
                        // shown mail.
                        this.messageViewer1.ShowMessage(null);
                        _mail_info = null;
                        _UpdateTitle();
                        _UpdateBarsAfterSelection();
                    }
                }
                catch (Exception e)
                {
                    Tracer.TraceException(e, ErrorLevel.Warning);
                    this.messageViewer1.ShowMessage(null);
                    _mail_info = null;
                }
                finally
                {
                    Cursor.Current = c;
                }
            }
        }

        /// <summary>
        /// Created by a field initializer with a null argument. _InitActions attaches BeginSearch
        /// to this instance, so a dialog assigned later through SearchDialog does not get that
        /// handler.
        /// </summary>
        private SearchForm _dialog = new SearchForm(null);
        internal SearchForm SearchDialog
        {
            get { return this._dialog; }
            set { this._dialog = value; }
        }

        #region IViewerMainForm members

        /// <summary>
        /// The form reports status itself, so callers reach the same SetProgressStatus,
        /// SetStatusInfoText and SetActionStatus methods through this property.
        /// </summary>
        public IViewerStatus ViewerStatus
        {
            get { return this; }
        }

        /// <summary>
        /// Returns the header table of mailListControl1. Search and delete refill this same table
        /// directly through mailListControl1.Headers.
        /// </summary>
        public IMailTable MailList
        {
            get { return this.mailListControl1.Headers; }
        }

        public void SetExplorerFolderPosition(string folder, bool showItem)
        {
            // Set before the folder so the flag is already in effect when the selection changes.
            this.explorerTreeControl1.ShowDefaultItemInFolder = showItem;
            this.explorerTreeControl1.SelectedFolder = folder;
        }

        /// <summary>
        /// Delegates to the explorer tree. RestorePosition there is the counterpart of the
        /// SavePosition call made in _Close.
        /// </summary>
        public void RestoreLastFolderPosition()
        {
            this.explorerTreeControl1.RestorePosition();
        }
        #endregion

        /// <summary>
        /// The popup menu is assigned first. The status bar is set up before the actions that
        /// report to it, and the bars get their first update in _InitBarItems before selection
        /// events are attached.
        /// </summary>
        public void Init()
        {
            // The designer leaves PopupMenu null. It is assigned here so the list gets its context
            // menu of open, select all, save, reply and properties items.
            this.mailListControl1.PopupMenu = this.popupMailListMenu;

            // At this point _mail_info is still null, so the caption is the product name alone.
            this._UpdateTitle();
            this._InitStatusBar();
            this._InitBarItems();
            this._InitDockPanels();
            this._InitActions();
            this._InitSelection();

            // Runs last. The profile combo is filled even though _ConfigureVisibleElements later
            // hides the export profile items.
            this.LoadExport();
        }

        /// <summary>
        /// Application.Run shows the form and blocks until it closes. _Close removes the
        /// FormClosing handler before its final Close, which lets this call return.
        /// </summary>
        public void Run()
        {
            Application.Run(this);
        }

        public void Done()
        {
        }

        //
        // UI
        //

        protected override void _UpdateLocalization()
        {
            // Dock panel captions are set first, then every bar item caption and tooltip.
            this._LocalizeDockPanels();
            this._LocalizeBarItems();
        }

        #region Selection

        /// <summary>
        /// Attached after _InitBarItems has done the first bar update, so the bars already match
        /// the initial empty selection.
        /// </summary>
        private void _InitSelection()
        {
            this.mailListControl1.VisibleChanged += new EventHandler(this._MailListControl_VisibleChanged);
            this.mailListControl1.SelectionChanged += new EventHandler(this._MailListControl_SelectionChanged);
        }

        public MyMailHeader _ActiveMail
        {
            get { return this.ShownMail; }
        }

        /// <summary>
        /// For example, a visible list with three rows selected gives 3. A hidden list with a mail
        /// in the viewer gives 1.
        /// </summary>
        private int _SelectionCount
        {
            get
            {
                // A hidden list falls back to the mail in the viewer, giving 0 or 1.
                if (this.mailListControl1.Visible)
                    return this.mailListControl1.SelectionCount;

                return (this.ShownMail == null) ? 0 : 1;
            }
        }

        /// <summary>
        /// Fills the collection from the same source that _SelectionCount counts. The two always
        /// agree on which mails an action gets.
        /// </summary>
        private void _SelectionCollect(ICollection<MyMailHeader> collection)
        {
            if (this.mailListControl1.Visible)
            {
                this.mailListControl1.SelectionCollect(collection);
                return;
            }

            if (this.ShownMail != null)
                collection.Add(this.ShownMail);
        }

        /// <summary>
        /// Showing or hiding the list changes where the selection comes from, so the enabled state
        /// of the bar items is recalculated.
        /// </summary>
        private void _MailListControl_VisibleChanged(object sender, EventArgs e)
        {
            this._UpdateBarsAfterSelection();
        }

        private void _MailListControl_SelectionChanged(object sender, EventArgs e)
        {
            this._UpdateBarsAfterSelection();
        }
        #endregion

        #region Dock panels

        private void _InitDockPanels()
        {
        }

        /// <summary>
        /// Both layout files are read and written under GlobalLocker. A failure is traced as a
        /// warning and reported as false.
        /// </summary>
        private bool _LoadDockLayout()
        {
            // Returns false when restoring throws. _MainForm_Load ignores the result, so a failed
            // restore keeps the designer layout.
            bool loaded = false;

            using (new GlobalLocker())
            {
                try
                {
                    // No existence check is made here, unlike the bar layout. A missing dock
                    // layout file goes through the catch and is traced as a warning.
                    this.dockManager1.RestoreLayoutFromXml(Path.Combine(AppContext.SettingsPath, AppContext.Settings.DockLayoutFileName));
                    loaded = true;
                }
                catch (Exception e)
                {
                    Tracer.TraceException(e, false, ErrorLevel.Warning);
                }
            }

            return loaded;
        }

        /// <summary>
        /// Called from _Close while the dock panels still exist. The file name comes from
        /// AppContext.Settings.DockLayoutFileName under AppContext.SettingsPath.
        /// </summary>
        private void _SaveDockLayout()
        {
            using (new GlobalLocker())
            {
                try
                {
                    this.dockManager1.SaveLayoutToXml(Path.Combine(AppContext.SettingsPath, AppContext.Settings.DockLayoutFileName));
                }
                catch (Exception e)
                {
                    Tracer.TraceException(e, false, ErrorLevel.Warning);
                }
            }
        }

        private void _LocalizeDockPanels()
        {
            this.dockPanel_MailList.Text = Localizer.Form_MailList_Caption;
            this.dockPanel_FavoritesTree.Text = Localizer.Form_Favorites_Caption;
            this.dockPanel_ExplorerTree.Text = Localizer.Form_ExplorerTree_Caption;

            // The explorer tree has its own add-to-favourites item. It gets the same caption and
            // description as the form's barItem_AddFolderToFavorites.
            this.explorerTreeControl1._barItem_AddToFav.Caption = Localizer.BarItemLoc_AddFolderToFavorites;
            this.explorerTreeControl1._barItem_AddToFav.Description = Localizer.BarItemLoc_AddFolderToFavorites_Desc;
        }

        /// <summary>
        /// Runs on every visibility change, whatever caused it, so the View menu check items keep
        /// matching the panels.
        /// </summary>
        private void dockManager1_VisibilityChanged(object sender, VisibilityChangedEventArgs e)
        {
            this._UpdateDockVisibleBarItems();
        }

        /// <summary>
        /// Hides all three dock panels. The message viewer is not a dock panel and stays visible.
        /// </summary>
        private void _MinimizeDockView()
        {
            this.dockPanel_ExplorerTree.Visibility = DockVisibility.Hidden;
            this.dockPanel_FavoritesTree.Visibility = DockVisibility.Hidden;
            this.dockPanel_MailList.Visibility = DockVisibility.Hidden;
        }
        #endregion

        #region Bar items

        /// <summary>
        /// Called from Init after _InitStatusBar. The plain text check item is seeded from the
        /// saved setting before any mail is shown.
        /// </summary>
        private void _InitBarItems()
        {
            this.barItem_PlainTextBody.Checked = AppContext.Settings.UsePlainTextBody;

            // A second pair of static ActionManager handlers, next to those in _InitStatusBar.
            // These only toggle the Stop button.
            ActionManager.EventActionStarted += _ActionManager_EventActionStarted;
            ActionManager.EventActionStoped += _ActionManager_EventActionStoped;

            this._UpdateBarsAfterSelection();
        }

        /// <summary>
        /// Hides the tool bar and status bar. The main menu bar stays, unless the TBR or MMP flags
        /// in _ConfigureVisibleElements say otherwise.
        /// </summary>
        private void _MinimizeBarView()
        {
            this.barToolBar.Visible = false;
            this.barStatusBar.Visible = false;
        }

        /// <summary>
        /// Builds a super tip with the caption as its title and the description as its body. For
        /// example, caption "Open" with description "Open a file" gives a two-line tip.
        /// </summary>
        private void _LocalizeBarItem(BarItem item, string caption, string desc)
        {
            item.Caption = caption;

            // Without a description, the item gets its caption only and any existing super tip is
            // left in place.
            if (!string.IsNullOrEmpty(desc))
            {
                // A new tip object is built on every call, so a second localization pass replaces
                // the tip instead of adding items to it.
                MySuperToolTip tip = new MySuperToolTip();

                MyToolTipTitleItem titleItem = new MyToolTipTitleItem();
                titleItem.Text = caption;

                MyToolTipItem textItem = new MyToolTipItem();
                textItem.Text = desc;

                tip.Items.Add(titleItem);
                tip.Items.Add(textItem);

                item.SuperTip = tip;
            }
        }

        private void _LocalizeBarItems()
        {
            // The top-level menus get a null description and therefore only a caption.
            this._LocalizeBarItem(this.barItem_MenuFile, Localizer.BarItemLoc_MenuFile, null);
            this._LocalizeBarItem(this.barItem_MenuMail, Localizer.BarItemLoc_MenuMail, null);
            this._LocalizeBarItem(this.barItem_MenuExport, Localizer.BarItemLoc_MenuExport, null);
            this._LocalizeBarItem(this.barItem_MenuView, Localizer.BarItemLoc_MenuView, null);
            this._LocalizeBarItem(this.barItem_MenuHelp, Localizer.BarItemLoc_MenuHelp, null);

            this._LocalizeBarItem(this.barItem_OpenFile, Localizer.BarItemLoc_OpenFile, Localizer.BarItemLoc_OpenFile_Desc);
            this._LocalizeBarItem(this.barItem_Settings, Localizer.BarItemLoc_SettingsForm, Localizer.BarItemLoc_SettingsForm_Desc);
            this._LocalizeBarItem(this.barItem_FileAssociation, Localizer.BarItemLoc_FileAssoc, Localizer.BarItemLoc_FileAssoc_Desc);
            this._LocalizeBarItem(this.barItem_AppExit, Localizer.BarItemLoc_AppExit, Localizer.BarItemLoc_AppExit_Desc);
            this._LocalizeBarItem(this.barItem_OpenMail, Localizer.BarItemLoc_OpenMail, Localizer.BarItemLoc_OpenMail_Desc);
            this._LocalizeBarItem(this.barItem_SaveMail, Localizer.BarItemLoc_SaveMail, Localizer.BarItemLoc_SaveMail_Desc);
            this._LocalizeBarItem(this.barItem_SaveMailAs, Localizer.BarItemLoc_SaveMailAs, Localizer.BarItemLoc_SaveMailAs_Desc);
            this._LocalizeBarItem(this.barItem_DeleteMail, Localizer.BarItemLoc_DeleteMail, Localizer.BarItemLoc_DeleteMail_Desc);
            this._LocalizeBarItem(this.barItem_PrintMail, Localizer.BarItemLoc_PrintMail, Localizer.BarItemLoc_PrintMail_Desc);
            this._LocalizeBarItem(this.barItem_PrintPreview, Localizer.BarItemLoc_PrintPreview, Localizer.BarItemLoc_PrintPreview_Desc);
            this._LocalizeBarItem(this.barItem_SearchEdit, Localizer.BarItemLoc_SearchMail, Localizer.BarItemLoc_SearchMail_Desc);
            this._LocalizeBarItem(this.barItem_MailReply, Localizer.BarItemLoc_MailReply, Localizer.BarItemLoc_MailReply_Desc);
            this._LocalizeBarItem(this.barItem_MailReplyAll, Localizer.BarItemLoc_MailReplyAll, Localizer.BarItemLoc_MailReplyAll_Desc);
            this._LocalizeBarItem(this.barItem_MailForward, Localizer.BarItemLoc_MailForward, Localizer.BarItemLoc_MailForward_Desc);
            this._LocalizeBarItem(this.barItem_PropertiesMail, Localizer.BarItemLoc_PropertiesMail, Localizer.BarItemLoc_PropertiesMail_Desc);
            this._LocalizeBarItem(this.barItem_SelectAll, Localizer.BarItemLoc_SelectAll, Localizer.BarItemLoc_SelectAll_Desc);
            this._LocalizeBarItem(this.barItem_SearchLargeButton, Localizer.BarItemLoc_SearchMail, Localizer.BarItemLoc_SearchMail_Desc);
            this._LocalizeBarItem(this.barItem_PlainTextBody, Localizer.BarItemLoc_PlainTextBody, Localizer.BarItemLoc_PlainTextBody_Desc);
            this._LocalizeBarItem(this.barItem_FavoritesTreeVisible, Localizer.BarItemLoc_FavoritesTreeVisible, Localizer.BarItemLoc_FavoritesTreeVisible_Desc);
            this._LocalizeBarItem(this.barItem_ExplorerTreeVisible, Localizer.BarItemLoc_ExplorerTreeVisible, Localizer.BarItemLoc_ExplorerTreeVisible_Desc);
            this._LocalizeBarItem(this.barItem_MailListVisible, Localizer.BarItemLoc_MailListVisible, Localizer.BarItemLoc_MailListVisible_Desc);
            this._LocalizeBarItem(this.barItem_CustomiseBars, Localizer.BarItemLoc_CustomiseBars, Localizer.BarItemLoc_CustomiseBars_Desc);
            // Several descriptions are format strings. The product label fills their placeholder
            // before the text reaches the tooltip.
            this._LocalizeBarItem(this.barItem_Help, Localizer.BarItemLoc_Help, string.Format(Localizer.BarItemLoc_Help_Desc, "PSTViewer lite 24"));
            this._LocalizeBarItem(this.barItem_About, Localizer.BarItemLoc_About, Localizer.BarItemLoc_About_Desc);
            this._LocalizeBarItem(this.barItem_Registration, Localizer.BarItemLoc_Registration, string.Format(Localizer.BarItemLoc_Registration_Desc, "PSTViewer lite 24"));
            this._LocalizeBarItem(this.barItem_BuyNow, Localizer.BarItemLoc_BuyNow, string.Format(Localizer.BarItemLoc_BuyNow_Desc, "PSTViewer lite 24"));
            this._LocalizeBarItem(this.barItem_StartLogging, Localizer.BarItemLoc_StartLogging, string.Format(Localizer.BarItemLoc_StartLogging_Desc, "PSTViewer lite 24"));
            this._LocalizeBarItem(this.barItem_OpenLogFile, Localizer.BarItemLoc_OpenLogFile, Localizer.BarItemLoc_OpenLogFile_Desc);
            this._LocalizeBarItem(this.barItem_CheckUpdates, Localizer.BarItemLoc_CheckUpdates, string.Format(Localizer.BarItemLoc_CheckUpdates_Desc, "PSTViewer lite 24"));
            this._LocalizeBarItem(this.barItem_UpdateSettings, Localizer.BarItemLoc_UpdateSettings, string.Format(Localizer.BarItemLoc_UpdateSettings_Desc, "PSTViewer lite 24"));
            // The same localized string serves as both caption and tooltip body.
            this._LocalizeBarItem(this.barItem_ConnectWithUs, Localizer.Form_About_ConnectWithUs, Localizer.Form_About_ConnectWithUs);
            this._LocalizeBarItem(this.barItem_EnumerateFolderMessages, Localizer.BarItemLoc_EnumerateFolderMessages, Localizer.BarItemLoc_EnumerateFolderMessages_Desc);
            this._LocalizeBarItem(this.barItem_EnumerateFolderMessagesRecursive, Localizer.BarItemLoc_EnumerateFolderMessagesRecursive, Localizer.BarItemLoc_EnumerateFolderMessagesRecursive_Desc);
            this._LocalizeBarItem(this.barItem_AddFolderToFavorites, Localizer.BarItemLoc_AddFolderToFavorites, Localizer.BarItemLoc_AddFolderToFavorites_Desc);
            // These later calls for barItem_SearchEdit overwrite the SearchMail texts given to it
            // above, so the last call wins.
            this._LocalizeBarItem(this.barItem_SearchEdit, Localizer.BarItemLoc_SearchEdit, Localizer.BarItemLoc_SearchEdit_Desc);
            this._LocalizeBarItem(this.barItem_SearchEdit, Localizer.BarItemLoc_SearchEdit, Localizer.BarItemLoc_SearchEdit_Desc);
            // NullText is what the search box shows while empty. It replaces the designer
            // placeholder "_<search mask>".
            this.repositoryItemButtonEdit1.NullText = Localizer.BarItemLoc_SearchEdit_NullText;
            this._LocalizeBarItem(this.barItem_StopAction, Localizer.BarItemLoc_StopAction, Localizer.BarItemLoc_StopAction_Desc);
            this._LocalizeBarItem(this.barItem_MailListViewMenu, Localizer.BarItemLoc_MailListViewMenu, Localizer.BarItemLoc_MailListViewMenu_Desc);
            this._LocalizeBarItem(this.barItem_MailListGroupingVisible, Localizer.BarItemLoc_MailListGroupingVisible, Localizer.BarItemLoc_MailListGroupingVisible_Desc);
            // This one description comes from Zaltenor.Mail.Localizer, not from the MV Localizer
            // used for the other items.
            this._LocalizeBarItem(this.barItem_MailListSearchVisible, Localizer.BarItemLoc_MailListSearchVisible, Zaltenor.Mail.Localizer.BarItemLoc_MailListSearchVisible_Desc);
            this._LocalizeBarItem(this.barItem_ExportMail, Localizer.BarItemLoc_ExportMail, Localizer.BarItemLoc_ExportMail_Desc);
            // The three export profile buttons reuse their tooltip string as the caption.
            this._LocalizeBarItem(this.barExportNewProfile, Localizer.ExportProfile_New_ToolTip, Localizer.ExportProfile_New_ToolTip);
            this._LocalizeBarItem(this.barExportEditProfile, Localizer.ExportProfile_Edit_ToolTip, Localizer.ExportProfile_Edit_ToolTip);
            this._LocalizeBarItem(this.barExportDeleteProfile, Localizer.ExportProfile_Delete_ToolTip, Localizer.ExportProfile_Delete_ToolTip);
            this._LocalizeBarItem(this.barItem_AddPdf, Localizer.BarItemLoc_ExportAdd2Pdf, Localizer.BarItemLoc_ExportAdd2Pdf_Desc);
        }

        private void _UpdateDockVisibleBarItems()
        {
            // Any state other than Hidden, such as auto-hide, counts as visible.
            this.barItem_ExplorerTreeVisible.Checked = this.dockPanel_ExplorerTree.Visibility != DockVisibility.Hidden;
            this.barItem_FavoritesTreeVisible.Checked = this.dockPanel_FavoritesTree.Visibility != DockVisibility.Hidden;
            this.barItem_MailListVisible.Checked = this.dockPanel_MailList.Visibility != DockVisibility.Hidden;
        }

        /// <summary>
        /// Reads the grid's group panel and auto filter row state once at load. From then on the
        /// two check items drive the grid through their CheckedChanged handlers.
        /// </summary>
        private void _UpdateMailListViewBarItems()
        {
            this.barItem_MailListGroupingVisible.Checked = this.mailListControl1.GridView.OptionsView.ShowGroupPanel;
            this.barItem_MailListSearchVisible.Checked = this.mailListControl1.GridView.OptionsView.ShowAutoFilterRow;
        }

        private void _UpdateBarsAfterSelection()
        {
            // When the mail list is hidden, the shown mail counts as the only selection.
            int count = this._SelectionCount;
            // "single" also holds with an empty list selection while a mail is shown. In that case
            // Save is off, but Save As, Open, Properties and Reply are on.
            bool single = count <= 1 && this._ActiveMail != null;

            // For example, a visible list with three rows selected turns on Save, Print, Print
            // Preview, Export, Add PDF and Delete, plus Forward when forwarding is allowed. Save
            // As, Open, Properties, Reply and Reply All need single and stay off.
            this.barItem_SaveMail.Enabled = count > 0;
            this.barItem_SaveMailAs.Enabled = single;
            // Delete works on list entries only, so it needs the list visible.
            this.barItem_DeleteMail.Enabled = this.mailListControl1.Visible && count > 0;
            this.barItem_PropertiesMail.Enabled = single;
            this.barItem_OpenMail.Enabled = single;
            // The chained assignment gives Print and Print Preview the same value.
            this.barItem_PrintMail.Enabled = this.barItem_PrintPreview.Enabled = count > 0;

            this.barItem_ExportMail.Enabled = count > 0;
            this.barItem_AddPdf.Enabled = count > 0;

            // Reply and Reply All also depend on AppContext.Settings.ReplyEnabled, and Forward on
            // ForwardEnabled. With a flag off, its item stays disabled whatever the selection.
            this.barItem_MailReply.Enabled = single && AppContext.Settings.ReplyEnabled;
            this.barItem_MailReplyAll.Enabled = single && AppContext.Settings.ReplyEnabled;
            this.barItem_MailForward.Enabled = count > 0 && AppContext.Settings.ForwardEnabled;
        }

        /// <summary>
        /// Both layout files are read under the same GlobalLocker pattern. Only this load checks
        /// that the file exists first.
        /// </summary>
        private bool _LoadBarsLayout()
        {
            bool loaded = false;

            using (new GlobalLocker())
            {
                string path = Path.Combine(AppContext.SettingsPath, AppContext.Settings.BarLayoutSettingsFileName);
                // A missing file returns false without tracing, which _MainForm_Load reads as "no
                // saved layout".
                if (File.Exists(path))
                {
                    try
                    {
                        this.barManager1.RestoreLayoutFromXml(path);
                        loaded = true;
                    }
                    catch (Exception e)
                    {
                        Tracer.TraceException(e, false, ErrorLevel.Warning);
                    }
                }
            }

            return loaded;
        }

        /// <summary>
        /// Writes the layout even when no earlier file existed. A write failure is traced as a
        /// warning and the close goes on.
        /// </summary>
        private void _SaveBarsLayout()
        {
            using (new GlobalLocker())
            {
                try
                {
                    this.barManager1.SaveLayoutToXml(Path.Combine(AppContext.SettingsPath, AppContext.Settings.BarLayoutSettingsFileName));
                }
                catch (Exception e)
                {
                    Tracer.TraceException(e, false, ErrorLevel.Warning);
                }
            }
        }

        /// <summary>
        /// After each action starts or stops, the button state follows
        /// ActionManager.HasCanceledAction. RunJobAsync enables the same button for background jobs
        /// separately.
        /// </summary>
        private void _ActionManager_EventActionStarted(object sender, ActionEventArgs e)
        {
            this.barItem_StopAction.Enabled = ActionManager.HasCanceledAction();
        }

        private void _ActionManager_EventActionStoped(object sender, ActionEventArgs e)
        {
            this.barItem_StopAction.Enabled = ActionManager.HasCanceledAction();
        }
        #endregion

        #region Actions

        /// <summary>
        /// Stop starts disabled. An action start or RunJobAsync enables it.
        /// </summary>
        private void _InitActions()
        {
            this.barItem_StopAction.Enabled = false;

            // Folder opens from the explorer tree become background jobs through
            // _ExplorerTreeControl_OpenFolder.
            this.explorerTreeControl1.OpenFolder += _ExplorerTreeControl_OpenFolder;
            this.explorerTreeControl1._barItem_AddToFav.ItemClick += _BarItem_AddFolderToFavorites_ItemClick;

            // A single choice shows the mail in the viewer, an open request opens it in its own
            // window, and a delete request removes the list selection.
            this.mailListControl1.MailChose += _MailListControl_MailChose;
            this.mailListControl1.MailOpen += _MailListControl_MailOpen;
            this.mailListControl1.MailDelete += _MailListControl_MailDelete;

            // The search dialog raises BeginSearch. _BeginSearch then runs the search into the
            // mail list without showing another dialog.
            this._dialog.BeginSearch += _BeginSearch;

            // With a permanent licence, Buy Now is hidden from the start.
            this.UpdateBuyNowVisibility();
        }

        /// <summary>
        /// Reloads the panel that becomes the active tab of the tabbed container holding the
        /// explorer and favourites trees.
        /// </summary>
        private void PanelContainer1_ActiveChildChanged(object sender, DockPanelEventArgs e)
        {
            // The case labels must match the designer panel names. A switched tab reloads its own
            // contents.
            switch (e.Panel.ActiveChild.Name)
            {
                case "dockPanel_FavoritesTree":
                    this.favoritesTree1.ReloadMailList();
                    break;

                case "dockPanel_ExplorerTree":
                    this.explorerTreeControl1.ReloadItems();
                    break;
            }
        }

        /// <summary>
        /// Attached when the favourites control loads, not in _InitActions. The designer wires this
        /// Load handler.
        /// </summary>
        private void favoritesTree1_Load(object sender, EventArgs e)
        {
            this.favoritesTree1.OpenFolders += _FavoritesTreeControl_OpenFolders;
        }

        private void _FavoritesTreeControl_OpenFolders(object sender, FavoritesTreeOpenArgs e)
        {
            // FirstOrDefault gives null when no folders are passed.
            this.TreeControl_PreOpenFolder(e.Folders.FirstOrDefault());
            // ScheduleJob stops any job already running before this one starts.
            this.ScheduleJob(new OpenFolders(e.Folders, e.Recursive));
        }

        /// <summary>
        /// Prepares every tree-driven open. A visible search dialog is moved to the folder being
        /// opened.
        /// </summary>
        private void TreeControl_PreOpenFolder(string folder)
        {
            if (this.SearchDialog.Visible)
                this.SearchDialog.UpdateDirectory(folder);

            // Cleared before the job starts so its batches are appended to an empty list.
            AppContext.Viewer.MailList.Clear();
        }

        /// <summary>
        /// Shared by the list's delete request and the toolbar delete. The caller chooses whether
        /// deleted files go to the recycle bin.
        /// </summary>
        private void _DeleteFromMailList(MyMailHeader[] headers, bool withRecycleBin)
        {
            ActionDeleteMail action = new ActionDeleteMail(headers, withRecycleBin);
            action.Run();

            // A cancelled delete leaves the list unchanged. Otherwise the list is rebuilt from
            // what remains, without error notifications.
            if (!action.Canceled)
            {
                // The remaining headers are copied out first because the same table is the target
                // that ActionEnumMails refills.
                MyMailHeader[] remaining = new MyMailHeader[this.mailListControl1.Headers.Count];
                this.mailListControl1.Headers.CopyTo(remaining, 0);

                // Array covariance lets the header array be used as a link array without copying.
                MyMailLink[] links = remaining;
                new ActionEnumMails(links, this.mailListControl1.Headers) { NotifyIfError = false }.Run();
            }
        }

        /// <summary>
        /// Showing a mail also updates the title and the bar items through the ShownMail setter.
        /// </summary>
        private void _MailListControl_MailChose(object sender, MailListChoseArgs e)
        {
            this.ShownMail = e.Mail;
        }

        private void _MailListControl_MailDelete(object sender, MailListDeleteArgs e)
        {
            List<MyMailHeader> collection = new List<MyMailHeader>();
            this.mailListControl1.SelectionCollect(collection);

            // Uses the list selection directly and the caller's recycle-bin choice. The toolbar
            // delete goes through _SelectionCollect and always passes true.
            this._DeleteFromMailList(collection.ToArray(), e.UseRecycleBin);
        }

        /// <summary>
        /// Changing the panel visibility raises dockManager1.VisibilityChanged, which sets the
        /// check items again from the panel state. The two stay consistent either way.
        /// </summary>
        private void _BarItem_ExplorerTreeVisible_CheckedChanged(object sender, ItemClickEventArgs e)
        {
            this.dockPanel_ExplorerTree.Visibility = (e.Item as BarCheckItem).Checked ? DockVisibility.Visible : DockVisibility.Hidden;
        }

        private void _BarItem_MailListVisible_CheckedChanged(object sender, ItemClickEventArgs e)
        {
            this.dockPanel_MailList.Visibility = (e.Item as BarCheckItem).Checked ? DockVisibility.Visible : DockVisibility.Hidden;
        }

        private void _BarItem_FavoritesTreeVisible_CheckedChanged(object sender, ItemClickEventArgs e)
        {
            this.dockPanel_FavoritesTree.Visibility = (e.Item as BarCheckItem).Checked ? DockVisibility.Visible : DockVisibility.Hidden;
        }
        #endregion

        /// <summary>
        /// Only the exit menu item passes true and asks first. The FormClosing path passes false
        /// and closes without asking.
        /// </summary>
        private void _Close(bool ask)
        {
            // A No answer returns before anything is hidden or saved, so the window stays fully
            // usable.
            if (ask && NotifyBox.ShowQuestion(Localizer.Form_MainForm_Exit, MessageBoxButtons.YesNo) == DialogResult.No)
                return;

            // Order matters: the dialog and the window go first, running actions are cancelled,
            // then window, bar, dock, tree and list state are saved while the controls still
            // exist.
            _dialog.Close();
            // The window is hidden before the state is saved. Size and location are read from the
            // form, not from the screen, so hiding does not change them.
            this.Hide();

            // Cancels every ActionManager action. A background job is not stopped here.
            ActionManager.CancelAll();

            AppContext.Settings.MainFormState = this.WindowState;
            // Bounds are stored only when the window is not maximized, so a maximized session
            // keeps the last restored bounds instead of screen-sized ones.
            if (this.WindowState != FormWindowState.Maximized)
            {
                AppContext.Settings.MainFormLocation = this.Location;
                AppContext.Settings.MainFormSize = this.Size;
            }

            // Bar and dock layouts are saved to the same files that _MainForm_Load restores.
            this._SaveBarsLayout();
            this._SaveDockLayout();

            // The explorer tree position and the mail list layout are saved while both controls
            // still exist.
            this.explorerTreeControl1.SavePosition();
            this.mailListControl1.SaveLayout();

            // Cleared before the form closes, so code that uses Context.MainForm no longer finds
            // this form.
            Context.MainForm = null;

            // Must come before the Close below. With the handler still attached, FormClosing would
            // cancel the close and call _Close again.
            this.FormClosing -= this._MainForm_FormClosing;
            // With the FormClosing handler detached, this Close goes through, and Application.Run
            // in Run returns.
            this.Close();
        }

        /// <summary>
        /// Called once from _MainForm_Load, after the saved layouts are restored. Hidden elements
        /// therefore override what those layouts contain.
        /// </summary>
        private void _ConfigureVisibleElements(bool minimize)
        {
            // Batches all visibility changes into one layout pass. EndUpdate is called in reverse
            // order at the end.
            this.barManager1.BeginUpdate();
            this.dockManager1.BeginUpdate();

            if (minimize)
            {
                this._MinimizeDockView();
                this._MinimizeBarView();
            }

            // Command-line flags take precedence. The registry is read only when none were given.
            ICollection<string> flags = AppContext.CommandLine.CommGuiVisible;
            // A null value means the command line gave no GUI flags. An empty collection counts as
            // given and skips the registry.
            if (flags == null)
            {
                try
                {
                    string registryState = null;

                    Microsoft.Win32.RegistryKey registry = null;
                    // Path.Combine joins company and product with a backslash, giving a
                    // Software\company\product key path.
                    string path = @"Software\" + Path.Combine(Application.CompanyName, Application.ProductName);

                    // OpenSubKey returns null when the key does not exist. The null checks below
                    // handle that without an exception.
                    registry = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(path,
                        Microsoft.Win32.RegistryKeyPermissionCheck.ReadSubTree);

                    // A missing GUIFLAGS value becomes an empty string and counts as no flags
                    // under this key.
                    if (registry != null)
                        registryState = (registry.GetValue(@"GUIFLAGS") ?? string.Empty).ToString();

                    // An absent or empty value under the current user falls back to the local
                    // machine key. Any registry failure leaves flags null and all elements as they
                    // are.
                    if (registry == null || string.IsNullOrEmpty(registryState))
                    {
                        if (registry != null)
                            registry.Close();
                        registry = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(path,
                            Microsoft.Win32.RegistryKeyPermissionCheck.ReadSubTree);

                        if (registry != null)
                            registryState = (registry.GetValue(@"GUIFLAGS") ?? string.Empty).ToString();
                    }
                    if (registry != null)
                        registry.Close();

                    // Split works on commas and does not trim. For example, "MLP,TBR" hides the
                    // mail list and the tool bar, but in "MLP, TBR" the second code has a leading
                    // space and matches nothing.
                    if (!string.IsNullOrEmpty(registryState))
                        flags = new List<string>(registryState.Split(new char[] { ',' }));
                }
                catch
                {
                    // do nothing
                }
            }

            // Every code is matched exactly and case-sensitively. Codes that are not listed below
            // are ignored.
            if (flags != null)
            {
                if (flags.Contains("MLP")) // HIDE MAIL LIST PANEL
                {
                    this.dockPanel_MailList.Visibility = DockVisibility.Hidden;
                }

                if (flags.Contains("FEP")) // HIDE FOLDERS EXPLORER PANEL
                {
                    this.dockPanel_ExplorerTree.Visibility = DockVisibility.Hidden;
                }

                if (flags.Contains("FTP")) // HIDE FAVORITES TREE PANEL
                {
                    this.dockPanel_FavoritesTree.Visibility = DockVisibility.Hidden;
                }

                if (flags.Contains("TBR")) // HIDE MAIN TOOL BAR
                {
                    this.barToolBar.Visible = false;
                }

                if (flags.Contains("MMP")) // HIDE MAIN MENU PANEL
                {
                    this.barMenuBar.Visible = false;
                }

                if (flags.Contains("SCH")) // HIDE SEARCH
                {
                    this.barItem_SearchEdit.Visibility = BarItemVisibility.Never;
                }

                // HIDE CUSTOMIZE & VIEW MENU
                if (flags.Contains("CMZ")) // HIDE CUSTOMIZE OPTION
                {
                    // CMZ turns off quick customization on both bars and hides the View menu,
                    // which holds the panel toggles and Customise.
                    this.barMenuBar.OptionsBar.AllowQuickCustomization = false;
                    this.barToolBar.OptionsBar.AllowQuickCustomization = false;
                    this.barItem_MenuView.Visibility = BarItemVisibility.Never;
                }

                if (flags.Contains("OPF")) // OPEN FILE ITEM
                {
                    this.barItem_OpenFile.Visibility = BarItemVisibility.Never;
                }

                if (flags.Contains("REP")) // REPLY AND REPLY ALL TAGS
                {
                    this.barItem_MailReply.Visibility = BarItemVisibility.Never;
                    this.barItem_MailReplyAll.Visibility = BarItemVisibility.Never;
                }

                if (flags.Contains("FWD")) // FORWARD TAG
                {
                    this.barItem_MailForward.Visibility = BarItemVisibility.Never;
                }

                if (flags.Contains("PRN")) // PRINT MAIL
                {
                    this.barItem_PrintMail.Visibility = BarItemVisibility.Never;
                }

                if (flags.Contains("EXP")) // EXPORT MAIL
                {
                    this.barItem_ExportMail.Visibility = BarItemVisibility.Never;

                    this.barExportNewProfile.Visibility = BarItemVisibility.Never;
                    this.barEditProfiles.Visibility = BarItemVisibility.Never;

                    this.barExportEditProfile.Visibility = BarItemVisibility.Never;
                    this.barExportDeleteProfile.Visibility = BarItemVisibility.Never;
                }

                if (flags.Contains("NUP")) // HIDE UPDATE OPTIONS
                {
                    this.barItem_CheckUpdates.Visibility = BarItemVisibility.Never;
                    this.barItem_UpdateSettings.Visibility = BarItemVisibility.Never;
                }
            }

            // These export items are hidden here after the flag checks, whatever the flags say, so
            // they end up hidden with or without EXP.
            this.barItem_ExportMail.Visibility = BarItemVisibility.Never;

            // Restore defaults is hidden here as well. It is the one export item that the EXP
            // branch does not list.
            this.barEditProfiles.Visibility = BarItemVisibility.Never;
            this.barExportNewProfile.Visibility = BarItemVisibility.Never;
            this.barExportEditProfile.Visibility = BarItemVisibility.Never;
            this.barExportDeleteProfile.Visibility = BarItemVisibility.Never;
            this.barExportRestoreProfiles.Visibility = BarItemVisibility.Never;

            // EndUpdate is called in the reverse order of BeginUpdate, so the pending changes are
            // applied in one pass.
            this.dockManager1.EndUpdate();
            this.barManager1.EndUpdate();
        }

        /// <summary>
        /// Called after every change to the shown mail and once from Init.
        /// </summary>
        private void _UpdateTitle()
        {
            string title = "";

            // For example, subject "Invoice" gives "Invoice - " followed by the product name. With
            // no mail or an empty subject, only the product name is shown.
            if (_mail_info != null)
                title += _mail_info.Subject;

            if (!string.IsNullOrEmpty(title))
                title += " - ";

            // Application.ProductName comes from the assembly's product attribute.
            title += Application.ProductName;

            this.Text = title;
        }

        private void _MainForm_Load(object sender, EventArgs e)
        {
            // Set first, so dialogs that take Context.MainForm as their owner find this form.
            Context.MainForm = this;

            // The viewer's web view is initialized before any layout is restored or mail is shown.
            this.messageViewer1.InitWebView();

            // The saved location and size are applied only to a window that is not maximized,
            // matching what _Close stores.
            this.WindowState = AppContext.Settings.MainFormState;
            if (this.WindowState != FormWindowState.Maximized)
            {
                // Manual, or the designer's CenterScreen moves the window again when it is shown.
                this.StartPosition = FormStartPosition.Manual;
                this.Location = AppContext.Settings.MainFormLocation;
                this.Size = AppContext.Settings.MainFormSize;
            }

            // string.Compare without options is case-sensitive, so only the exact profile name
            // "cmdline" counts as a reset.
            bool gui_reset = (string.Compare(AppContext.CommandLine.CommRunProfile, @"cmdline") == 0);
            // The view is minimized only when no saved bar layout could be loaded and the run
            // profile asks for a reset. A loaded layout always wins.
            bool minimize = false;

            // UI state
            if (!this._LoadBarsLayout() && gui_reset)
                minimize = true;
            // The result is not checked. A missing or broken dock layout keeps the designer
            // arrangement.
            this._LoadDockLayout();

            // Set after the bar layout is loaded. It replaces the skin given to
            // defaultLookAndFeel1 in the designer.
            DevExpress.LookAndFeel.UserLookAndFeel.Default.ActiveLookAndFeel.SkinName = @"WXI compact";

            this._ConfigureVisibleElements(minimize);
            // Runs after the layouts are restored, so the check items reflect the restored grid
            // options.
            this._UpdateMailListViewBarItems();
        }

        private void _MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing is always cancelled here and done again by _Close, which saves window, bar
            // and dock state first. _Close detaches this handler before its own Close call;
            // otherwise that call would be cancelled again and recurse.
            e.Cancel = true;
            this._Close(false);
        }

        #region Drag'n'drop
        /// <summary>
        /// Called while a drag moves over the form. The effect it sets decides whether DragDrop can
        /// follow.
        /// </summary>
        private void _MainForm_DragOver(object sender, DragEventArgs e)
        {
            DataObject dataobject = e.Data as DataObject;
            DragDropEffects effect = DragDropEffects.None;

            // The format names come from the data object. Header and link drops are recognized by
            // the format names declared in DragAndDrop.
            string[] formats = e.Data.GetFormats();

            // Header, link and file drops get the Link effect, or Copy where the source does not
            // allow Link. Anything else is refused with None.
            if (Array.IndexOf(formats, DragAndDrop.HeaderDropFormat) >= 0)
            {
                effect = DragDropEffects.Link;
            }
            else if (Array.IndexOf(formats, DragAndDrop.LinkDropFormat) >= 0)
            {
                effect = DragDropEffects.Link;
            }
            else if (dataobject.ContainsFileDropList() && DragAndDrop.ParseFiles(dataobject).Length > 0)
            {
                effect = DragDropEffects.Link;
            }

            // For example, a source that allows only Copy and Move gets Copy instead of Link.
            if (effect == DragDropEffects.Link && (e.AllowedEffect & DragDropEffects.Link) == 0)
                effect = DragDropEffects.Copy;
            e.Effect = effect;
        }

        private void _MainForm_DragDrop(object sender, DragEventArgs e)
        {
            DataObject dataobject = e.Data as DataObject;
            Zaltenor.Toys.Action action = null;

            // Header drops are enumerated at once into the current list without clearing it. Link
            // and file drops clear the list and run as background jobs.
            if (e.Data.GetDataPresent(DragAndDrop.HeaderDropFormat))
            {
                // Header drops are parsed with the date format from the settings, the same format
                // used for link drops.
                MyMailHeader[] headers = DragAndDrop.ParseHeaders(e.Data, AppContext.Settings.DateFormat);
                action = new ActionEnumMails(headers, this.MailList);
            }
            else if (dataobject.GetDataPresent(DragAndDrop.LinkDropFormat))
            {
                MyMailLink[] links = DragAndDrop.ParseLinks(e.Data, AppContext.Settings.DateFormat);

                AppContext.Viewer.MailList.Clear();
                this.ScheduleJob(new LinkListProcessor(links, true));
            }
            else if (dataobject.ContainsFileDropList())
            {
                string[] files = DragAndDrop.ParseFiles(dataobject);

                AppContext.Viewer.MailList.Clear();
                this.ScheduleJob(new FileListProcessor(files));
            }

            // Only a header drop creates an action here. Link and file drops have already been
            // handed to ScheduleJob above.
            if (action != null)
                action.Run();
        }
        #endregion

        /// <summary>
        /// Passing false opens the dialog in its menu mode: Apply is shown and the don't-show-again
        /// box is hidden.
        /// </summary>
        private void barItem_FileAssociation_ItemClick(object sender, ItemClickEventArgs e)
        {
            (new FileAssocSettings(false)).ShowDialog(Context.MainForm);
        }

        /// <summary>
        /// The designer wires this handler to the Check for updates item.
        /// </summary>
        private void barButtonItem1_ItemClick(object sender, ItemClickEventArgs e)
        {
            Updater.CheckNow();
        }

        /// <summary>
        /// The designer wires this handler to the Update settings item.
        /// </summary>
        private void barButtonItem2_ItemClick(object sender, ItemClickEventArgs e)
        {
            Updater.Configure();
        }

        /// <summary>
        /// Runs before InitializeComponent, so the font set on AppearanceObject.DefaultFont is in
        /// place before the controls are created.
        /// </summary>
        private void ApplyDefaultFont()
        {
            try
            {
                string fontNameToApply = AppContext.Settings.FontFamilyName;
                if (String.IsNullOrEmpty(fontNameToApply))
                {
                    // System.Drawing substitutes another family when the requested one is not
                    // installed, so comparing Name tells whether this font is present.
                    var testFont = new System.Drawing.Font(@"Arial Unicode MS", AppearanceObject.DefaultFont.Size);
                    if (testFont.Name == @"Arial Unicode MS")
                    {
                        fontNameToApply = @"Arial Unicode MS";
                    }
                }

                // The font is applied only where the UISettings.TextScaleFactor property is
                // available. Any failure keeps the default font.
                if (Windows.Foundation.Metadata.ApiInformation.IsPropertyPresent("Windows.UI.ViewManagement.UISettings", "TextScaleFactor"))
                {
                    if (!String.IsNullOrEmpty(fontNameToApply))
                    {
                        UISettings uiSettings = new UISettings();

                        // The font uses the current default size, so only the family changes. It
                        // is applied both to this form's appearance and to the global default.
                        var font = new Font(fontNameToApply, AppearanceObject.DefaultFont.Size);
                        this.Appearance.Font = font;
                        AppearanceObject.DefaultFont = font;
                    }
                }
            }
            catch { }
        }


        #region EXPORT_EVENTS_HANDLERS

        /// <summary>
        /// A hard cast. The designer sets barEditProfiles.Edit to repositoryItemComboBox1, which is
        /// a RepositoryItemComboBox.
        /// </summary>
        private RepositoryItemComboBox comboBoxEditProfile
        {
            get { return (RepositoryItemComboBox)this.barEditProfiles.Edit; }
        }

        /// <summary>
        /// Maps the combo's current value back to a position in its item list.
        /// </summary>
        private int comboBoxEditProfile_SelectedIndex
        {
            get
            {
                var cb = this.barEditProfiles.Edit as RepositoryItemComboBox;
                if (cb == null) return -1;
                // Returns -1 when the edit is not a combo box or the value is not among its items.
                return cb.Items.IndexOf(this.barEditProfiles.EditValue);
            }
            set
            {
                // Indexes at or beyond Count are ignored.
                if (value < this.comboBoxEditProfile.Items.Count)
                    this.barEditProfiles.EditValue = this.comboBoxEditProfile.Items[value];
            }
        }

        private string comboBoxEditProfile_SelectedItemString
        {
            get { return this.barEditProfiles.EditValue.ToString(); }
        }

        private void barExportNewProfile_ItemClick(object sender, ItemClickEventArgs e)
        {

        }

        private void barExportEditProfile_ItemClick(object sender, ItemClickEventArgs e)
        {

        }

        private void barExportDeleteProfile_ItemClick(object sender, ItemClickEventArgs e)
        {

        }


        private void barEditProfiles_EditValueChanged(object sender, EventArgs e)
        {
        }


        private void DoLoadNewProfile(string newproname)
        {

        }

        private void SyncProfileToForm(ExportProfile profile)
        {

        }

        /// <summary>
        /// Called last from Init. The combo items are rebuilt from scratch, so calling it again
        /// does not duplicate entries.
        /// </summary>
        private void LoadExport()
        {
            // Items are rebuilt from ExportManager.Profiles in their given order.
            this.comboBoxEditProfile.Items.Clear();

            string[] profiles = ExportManager.Profiles;
            foreach (string profile in profiles)
            {
                this.comboBoxEditProfile.Items.Add(profile);
            }

            if (profiles.Length > 0)
            {
                string profileName = AppContext.Settings.ExportMailFormLastUsedProfile;
                // GetProfile looks the profile up by name. For example, a saved name that has
                // since been deleted gives null, and the fallback below picks the first listed
                // profile.
                this.CurrentProfile = ExportManager.GetProfile(profileName);
                // An unknown or missing last-used profile falls back to the first one. With no
                // profiles, CurrentProfile stays null.
                if (this.CurrentProfile == null)
                {
                    this.CurrentProfile = ExportManager.GetProfile(profiles[0]);
                }
                this.SyncProfileToForm(this.CurrentProfile);
            }
        }

        /// <summary>
        /// A plain property with no change notification. Setting it does not update the combo or
        /// the form.
        /// </summary>
        public ExportProfile CurrentProfile
        {
            get
            {
                return _current_profile;
            }
            set
            {
                _current_profile = value;
            }
        }
        #endregion

        /// <summary>
        /// Opens a single file. Containers move the explorer tree, and other files are read into
        /// the mail list.
        /// </summary>
        private void _BarItem_OpenFile_ItemClick(object sender, ItemClickEventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();

            dlg.CheckFileExists = true;
            // Starts where the last successful open left off and updates that folder after each
            // OK.
            dlg.InitialDirectory = AppContext.Settings.LastOpenFolder;
            // Filter entries alternate label and pattern. The message files entry also accepts
            // *.mbx, which its label does not list.
            dlg.Filter = @"All files (*.*)|*.*|"
                + @"All message files (*.msg;*.eml;*.pst;*.ost;*.mbox)|*.msg;*.eml;*.pst;*.ost;*.mbox;*.mbx|" 
                + @"MSG files (*.msg)|*.msg|"
                + @"EML files (*.eml)|*.eml|"
                + @"PST/OST files (*.pst;*.ost)|*.pst;*.ost|"
                + @"MBOX files (*.mbox;*.mbx)|*.mbox;*.mbx|"
                + @"MIME HTML files (*.mht;*.mhtml)|*.mht;*.mhtml"
                ;

            // FilterIndex is 1-based, so 2 selects the "All message files" entry.
            dlg.FilterIndex = 2;

            if (DialogResult.OK == dlg.ShowDialog(Context.MainForm))
            {
                AppContext.Settings.LastOpenFolder = Path.GetDirectoryName(dlg.FileName);

                // Containers open in the explorer tree. Other files replace the mail list
                // contents.
                if (Helper.IsMailContainer(dlg.FileName))
                {
                    // The container is selected as a folder in the explorer tree with showItem
                    // true, and the tree opens it from there.
                    AppContext.Viewer.SetExplorerFolderPosition(dlg.FileName, true);
                }
                else
                {
                    AppContext.Viewer.MailList.Clear();
                    // The list is emptied first, so the opened file replaces what was listed.
                    new ActionOpenPaths(new string[] { dlg.FileName }, null).Run();
                }
            }
        }

        private void _BarItem_AppExit_ItemClick(object sender, ItemClickEventArgs e)
        {
            this._Close(true);
        }

        /// <summary>
        /// Open needs exactly one mail. With more or none, the click does nothing, which matches
        /// the single rule that enables the item.
        /// </summary>
        private void _BarItem_OpenMail_ItemClick(object sender, ItemClickEventArgs e)
        {
            List<MyMailHeader> collection = new List<MyMailHeader>();
            this._SelectionCollect(collection);

            if (collection.Count == 1)
            {
                new ActionOpenSeparate(collection[0]).Run();
            }
        }

        /// <summary>
        /// The list's own open request opens the mail directly, without the single-selection check
        /// of the menu item.
        /// </summary>
        private void _MailListControl_MailOpen(object sender, MailListChoseArgs e)
        {
            new ActionOpenSeparate(e.Mail).Run();
        }

        /// <summary>
        /// Opens the bar manager's customization dialog. Changes made there are saved with the bar
        /// layout in _Close.
        /// </summary>
        private void _BarItem_CustomiseBars_ItemClick(object sender, ItemClickEventArgs e)
        {
            this.barManager1.Customize();
        }

        private void _BarItem_MailItemGroupingVisible_CheckedChanged(object sender, ItemClickEventArgs e)
        {
            this.mailListControl1.GridView.OptionsView.ShowGroupPanel = ((BarCheckItem)e.Item).Checked;
        }

        private void _BarItem_MailListSearchVisible_CheckedChanged(object sender, ItemClickEventArgs e)
        {
            this.mailListControl1.GridView.OptionsView.ShowAutoFilterRow = ((BarCheckItem)e.Item).Checked;
        }

        /// <summary>
        /// Adds the explorer tree's selected folder to favourites. An empty selection does nothing.
        /// </summary>
        private void _BarItem_AddFolderToFavorites_ItemClick(object sender, ItemClickEventArgs e)
        {
            string path = this.explorerTreeControl1.SelectedFolder;
            if (!string.IsNullOrEmpty(path))
            {
                this.favoritesTree1.AddPath(path);
                // Only a panel that is not hidden is brought to the front; a hidden one stays
                // hidden.
                if (this.dockPanel_FavoritesTree.Visibility != DockVisibility.Hidden)// re-show panel if needed
                    this.dockManager1.ActivePanel = this.dockPanel_FavoritesTree;
            }
        }

        /// <summary>
        /// Uses the shown mail, not the list selection. With no mail shown, nothing opens.
        /// </summary>
        private void _BarItem_PropertiesMail_ItemClick(object sender, ItemClickEventArgs e)
        {
            MyMailHeader mail = this._ActiveMail;

            if (mail != null)
            {
                MailProperties frm = new MailProperties();
                frm.Header = mail;
                frm.ShowDialog(Context.MainForm);
            }
        }

        private void _BarItem_SelectAll_ItemClick(object sender, ItemClickEventArgs e)
        {
            this.mailListControl1.SelectAll();
        }

        private void _BarItem_SaveMail_ItemClick(object sender, ItemClickEventArgs e)
        {
            List<MyMailHeader> collection = new List<MyMailHeader>();
            this._SelectionCollect(collection);

            // Array covariance lets the header array serve as the link array that ActionSaveMail
            // takes.
            MyMailLink[] links = collection.ToArray();
            new ActionSaveMail(links).Run();
        }

        /// <summary>
        /// Saves only the shown mail. The item is enabled only when at most one row is selected and
        /// a mail is shown.
        /// </summary>
        private void _BarItem_SaveMailAs_ItemClick(object sender, ItemClickEventArgs e)
        {
            new ActionSaveMailAs(this._ActiveMail).Run();
        }

        /// <summary>
        /// An empty selection does nothing, so no empty collection reaches ActionPdfAdd.
        /// </summary>
        private void barItem_AddPdf_ItemClick(object sender, ItemClickEventArgs e)
        {
            List<MyMailHeader> collection = new List<MyMailHeader>();
            this._SelectionCollect(collection);

            if (collection.Count > 0)
            {
                MailCollection links = new MailCollection();
                links.AddRange(collection);

                new ActionPdfAdd(links).Run();
            }
        }

        private void _BeginSearch(object sender, EventArgs e)
        {
            // Results always start from an empty list.
            this.mailListControl1.Headers.Clear();

            // A busy background job is stopped through the Stop button's handler. That also stops
            // the current ActionManager action and disables Stop.
            if (this.backgroundWorker != null && this.backgroundWorker.IsBusy)
                this._BarItem_StopAction_ItemClick(this, null);

            // The search covers the explorer tree's selected folder and writes into the list's
            // header table. ShowDialog is false because the dialog, when used, is already open.
            new ActionSearchMails(this.explorerTreeControl1.SelectedFolder, this.mailListControl1.Headers, this.SearchDialog)
            {
                ShowDialog = false
            }.Run();
        }

        /// <summary>
        /// The mask comes from _searchText, which is kept up to date as the user types in the
        /// search box.
        /// </summary>
        private void _StartSearch(bool with_dialog)
        {
            // Without the dialog, a search needs a mask. With no mask and no dialog, the explorer
            // tree is reloaded instead.
            if (with_dialog || !string.IsNullOrEmpty(this._searchText))
            {
                // show dialog?
                if (with_dialog)
                {
                    // An already visible dialog is left as it is, keeping its position and mask.
                    if (!this.SearchDialog.Visible)
                    {
                        // The dialog opens on the current explorer folder, with the typed mask and
                        // its saved screen position.
                        this.SearchDialog.UpdateDirectory(this.explorerTreeControl1.SelectedFolder);
                        this.SearchDialog.Mask = this._searchText;

                        this.SearchDialog.StartPosition = FormStartPosition.Manual;
                        this.SearchDialog.Location = AppContext.Settings.SearchFormLocation;

                        this.SearchDialog.ShowSearch(null);
                    }
                }
                else
                {
                    this._BeginSearch(this, null);
                }
            }
            else
            {
                this.explorerTreeControl1.ReloadItems();
            }
        }

        private void _BarItem_SearchEdit_EditValueChanged(object sender, EventArgs e)
        {
            // The sender here is the editor, not the bar item, so its Text holds the typed mask.
            this._searchText = (sender as TextEdit).Text;
        }

        /// <summary>
        /// The search box button always opens the dialog, even when the mask is empty.
        /// </summary>
        private void _BarItem_SearchEdit_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            this._StartSearch(true);
        }

        /// <summary>
        /// Enter alone starts a search without the dialog. Enter with a modifier key is left to the
        /// editor.
        /// </summary>
        private void _BarItem_SearchEdit_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return && e.Modifiers == Keys.None)
            {
                // Marks the key as handled so the editor does no default processing for Enter.
                e.Handled = true;

                this.SearchDialog.Mask = this._searchText;
                // The flags are OR'd into the dialog options and are not cleared here, so they
                // stay set for later dialog searches.
                this.SearchDialog.Options |= SearchOptions.MatchCase;
                this.SearchDialog.Options |= SearchOptions.RegEx;
                this._StartSearch(false);
            }
        }

        /// <summary>
        /// Shared by Print and Print Preview. Both use the list selection, or the shown mail when
        /// the list is hidden.
        /// </summary>
        private void _PrintMail(bool preview)
        {
            List<MyMailHeader> collection = new List<MyMailHeader>();
            this._SelectionCollect(collection);
            MailCollection links = new MailCollection();
            links.AddRange(collection);

            // for all
            new ActionPrintMail(links) { ShowPreview = preview }.Run();
        }

        private void barItem_PrintMail_ItemClick(object sender, ItemClickEventArgs e)
        {
            this._PrintMail(false);
        }

        private void barItem_PrintPreview_ItemClick(object sender, ItemClickEventArgs e)
        {
            this._PrintMail(true);
        }

        /// <summary>
        /// Reply and Reply All use the shown mail and differ only in the flag passed to
        /// ActionReply.
        /// </summary>
        private void _BarItem_MailReply_ItemClick(object sender, ItemClickEventArgs e)
        {
            MyMailHeader mail = this._ActiveMail;

            if (mail != null)
                new ActionReply(mail, false).Run();
        }

        private void barItem_MailReplyAll_ItemClick(object sender, ItemClickEventArgs e)
        {
            MyMailHeader mail = this._ActiveMail;

            if (mail != null)
                new ActionReply(mail, true).Run();
        }

        private void _BarItem_MailForward_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Forwards the shown mail, not the list selection, although the item is enabled for
            // any non-empty selection.
            new ActionEditAndForward(this._ActiveMail).Run();
        }

        private void _BarItem_DeleteMail_ItemClick(object sender, ItemClickEventArgs e)
        {
            List<MyMailHeader> collection = new List<MyMailHeader>();
            this._SelectionCollect(collection);

            // The toolbar and menu delete always pass true, so deleted files go to the recycle
            // bin.
            this._DeleteFromMailList(collection.ToArray(), true);
        }

        /// <summary>
        /// Opens the online help. A failure is traced at Error level with show set.
        /// </summary>
        private void _BarItem_Help_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                ShellExecute.Open(@"https://docs.vendor.example/wiki/spaces/PVLT/overview");
            }
            catch (Exception e1)
            {
                Tracer.TraceException(e1, true, ErrorLevel.Error);
            }
        }

        /// <summary>
        /// Modal, owned by this form. AboutForm fills its version and licence labels when it loads.
        /// </summary>
        private void _BarItem_About_ItemClick(object sender, ItemClickEventArgs e)
        {
            (new AboutForm()).ShowDialog(this);
        }

        /// <summary>
        /// Opens the support page through GotoURL.
        /// </summary>
        private void _barItem_ConnectWithUs_ItemClick(object sender, ItemClickEventArgs e)
        {
            GotoURL("https://www.vendor.example/support/");
        }

        /// <summary>
        /// After registration runs, Buy Now is rechecked so a permanent licence hides it at once.
        /// </summary>
        private void _BarItem_Registration_ItemClick(object sender, ItemClickEventArgs e)
        {
            (new ActionRegistration()).Run();

            // Hide\show Buy Now button according to the current program state
            UpdateBuyNowVisibility();
        }

        private void UpdateBuyNowVisibility()
        {
            // This only hides the item. Nothing here shows it again.
            if (LicManager.License == LicType.Permanent)
                this.barItem_BuyNow.Visibility = BarItemVisibility.Never;
        }

        /// <summary>
        /// Opens the purchase page through GotoURL.
        /// </summary>
        private void _BarItem_BuyNow_ItemClick(object sender, ItemClickEventArgs e)
        {
            GotoURL(@"http://www.vendor.example/pstviewer/lite/buy/");
        }

        private void _BarItem_StartLogging_ItemClick(object sender, ItemClickEventArgs e)
        {
            // An open dialog is used to pick a log file name. CheckFileExists is off so a new file
            // can be named.
            OpenFileDialog logFileDialog = new OpenFileDialog();
            logFileDialog.Filter = "Text Files|*.txt|All Files|*.*";

            // GetCustomAttributes returns an empty array when the assembly has no product
            // attribute, which selects the fixed default name.
            object[] productAttributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyProductAttribute), false);

            // The default name is the assembly product name plus " Log.txt", or a fixed name when
            // the attribute is absent.
            logFileDialog.FileName = (productAttributes.Length == 0)
                                              ? "PSTViewerProLog.txt"
                                              : ((AssemblyProductAttribute)productAttributes[0]).Product +
                                                " Log.txt";

            logFileDialog.Multiselect = false;
            logFileDialog.CheckFileExists = false;

            if (DialogResult.OK == logFileDialog.ShowDialog(Context.MainForm))
            {
                // Recorded so Open Log File knows which file to open.
                _log_file = logFileDialog.FileName;

                // From here on Tracer writes to the chosen file, and the three Log events are
                // routed through Tracer too.
                Tracer.LogFile = logFileDialog.FileName;

                Log.LogInformationEvent += new Log.LogDelegate(_Logger_OnInfo);
                Log.LogWarningEvent += new Log.LogDelegate(_Logger_OnWarning);
                Log.LogErrorEvent += new Log.LogDelegate(_Logger_OnError);

                // Disabling the item keeps the log handlers from being attached a second time.
                e.Item.Enabled = false;
                // The check mark shows that logging is on. Open Log File becomes usable only now.
                barItem_StartLogging.Checked = true;
                barItem_OpenLogFile.Enabled = true;
            }
        }

        private void _Logger_OnError(string message)
        {
            // Errors go to TraceDebug; warnings and information go to TraceLine.
            Tracer.TraceDebug("[E] " + message);
        }

        private void _Logger_OnWarning(string message)
        {
            Tracer.TraceLine("[W] " + message);
        }

        private void _Logger_OnInfo(string message)
        {
            Tracer.TraceLine("[I] " + message);
        }

        private void _BarItem_OpenLogFile_ItemClick(object sender, ItemClickEventArgs e)
        {
            // _log_file stays empty until logging has been started.
            if (_log_file != string.Empty)
            {
                try
                {
                    ShellExecute.Open(_log_file);
                }
                catch (Exception e1)
                {
                    Tracer.TraceException(e1, true, ErrorLevel.Error);
                }
            }
        }

        /// <summary>
        /// SettingsForm exposes a static Show, so no instance is created here.
        /// </summary>
        private void _BarItem_Settings_ItemClick(object sender, ItemClickEventArgs e)
        {
            SettingsForm.Show();
        }

        /// <summary>
        /// The new value is stored in the settings at once, and is also what _InitBarItems reads
        /// back on the next start.
        /// </summary>
        private void _BarItem_PlainTextBody_CheckedChanged(object sender, ItemClickEventArgs e)
        {
            AppContext.Settings.UsePlainTextBody = this.barItem_PlainTextBody.Checked;

            if (this.ShownMail != null)
            {
                // A new item is built so the mail is rendered again with the changed plain-text
                // setting.
                this.messageViewer1.ShowMessage(new MessageMailItem(this.ShownMail));
            }
        }

        /// <summary>
        /// The large search button does the same as the search box button: it opens the dialog.
        /// </summary>
        private void _BarItem_SearchLargeButton_ItemClick(object sender, ItemClickEventArgs e)
        {
            this._StartSearch(true);
        }

        private void barExportRestoreProfiles_ItemClick(object sender, ItemClickEventArgs e)
        {

        }

        /// <summary>
        /// Prepares the list and the dialog, then runs the open as a background job, recursive when
        /// the tree asks for it.
        /// </summary>
        private void _ExplorerTreeControl_OpenFolder(object sender, ExplorerTreeOpenArgs e)
        {
            this.TreeControl_PreOpenFolder(e.Folder);
            this.ScheduleJob(new OpenFolder(e.Folder, e.Recursive));
        }

        private void _BarItem_ExportMail_ItemClick(object sender, ItemClickEventArgs e)
        {
            
        }

        private void CancelProgressForm()
        {
            // Errors while hiding or disposing are ignored, and the field is reset only if both
            // succeed.
            if (this.progressForm != null)
            {
                try
                {
                    this.progressForm.Hide();
                    this.progressForm.Dispose();
                    this.progressForm = null;
                }
                catch { }
            }
        }

        /// <summary>
        /// The form is created but not shown here. The caller decides when to show it, and its text
        /// and action are passed through.
        /// </summary>
        private ProgressForm BeginProgressForm(string text, System.Action action)
        {
            // Only one progress form exists at a time; a previous one is disposed first.
            this.CancelProgressForm();

            this.progressForm = new ProgressForm(text, action);
            this.progressForm.ShowInTaskbar = false;

            return this.progressForm;
        }

        /// <summary>
        /// Cancelling the progress form stops the background job the same way as the Stop button,
        /// but leaves ActionManager alone.
        /// </summary>
        private void ProgressFormCancelHandler(object sender, EventArgs e)
        {
            this.StopBackgroundJob();
        }

        /// <summary>
        /// Forwards the exception, show flag and level straight to Tracer.TraceException.
        /// </summary>
        public static void TraceExceptionSafe(string message, Exception e, bool show, ErrorLevel level)
        {
            Tracer.TraceException(e, show, level);
        }

        /// <summary>
        /// Bundles the four arguments so TraceExceptionDelegate can carry them as one parameter.
        /// </summary>
        internal struct TraceExceptionParam
        {
            public string message;
            public Exception e;
            public bool show;
            public ErrorLevel level;
        }

        private delegate void TraceExceptionDelegate(TraceExceptionParam param);

        /// <summary>
        /// For example, level Warning with show set traces the exception without a box, then shows
        /// a warning box with the message, a line break and the exception's message.
        /// </summary>
        private void TraceExceptionInternal(TraceExceptionParam param)
        {
            // Always traced without a message box. The box is shown only for Error and Warning
            // levels, and only when show is set.
            Tracer.TraceException(param.e, false, param.level);

            if (param.show)
            {
                if (param.level == ErrorLevel.Error)
                {
                    NotifyBox.ShowError(param.message + System.Environment.NewLine + param.e.Message);
                }
                else if (param.level == ErrorLevel.Warning)
                {
                    NotifyBox.ShowWarning(param.message + System.Environment.NewLine + param.e.Message);
                }

                Context.Yield();
            }
        }


        #region Background job creation and handler

        /// <summary>
        /// Runs on a worker thread. An argument that is not an IJob leaves Result null, so
        /// completion ignores it.
        /// </summary>
        private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            if (e.Argument is IJob)
            {
                BackgroundWorker worker = sender as BackgroundWorker;
                IJob job = e.Argument as IJob;

                // Result is set only when Run returns true. When it returns false,
                // RunWorkerCompleted finds no result and does nothing for this job.
                bool finished = job.Run(worker);

                if (finished)
                    e.Result = job;
            }
        }

        /// <summary>
        /// BackgroundWorker raises this on the thread that started the worker, here the UI thread.
        /// Bar items and the mail list can therefore be changed directly.
        /// </summary>
        private void backgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (e.UserState != null)
            {
                if (e.UserState is string)
                {
                    this.StatusActionText = e.UserState as string;
                    this.StatusActionImage = MV.Properties.Resources.DefaultActionIcon;

                    // A string state carries a percentage, so the total is fixed at 100. At 100
                    // the progress bar hides again (see SetProgressStatus).
                    this.SetProgressStatus(100, e.ProgressPercentage);
                }
                else if (e.UserState is List<MyMailHeader>)
                {
                    List<MyMailHeader> headerList = e.UserState as List<MyMailHeader>;

                    // The job hands over a batch list. ToArray copies it before the list is
                    // cleared here, so the job can fill the same list again.
                    AppContext.Viewer.MailList.Add(headerList.ToArray());
                    headerList.Clear();
                }
                else if (e.UserState is ProgressStatusEventArgs)
                {
                    ProgressStatusEventArgs progress = e.UserState as ProgressStatusEventArgs;

                    this.StatusActionText = progress.Status.Text;
                    this.StatusActionImage = MV.Properties.Resources.DefaultActionIcon;

                    this.SetProgressStatus(progress.Status.Total, progress.Status.Step);
                    this.progressForm.Progress(progress.Status);
                }
            }
        }

        /// <summary>
        /// Runs on the UI thread after DoWork ends, whether the job finished, threw or was
        /// cancelled.
        /// </summary>
        private void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // RunJobAsync replaces the worker for every job, and a cancelled worker still raises
            // its completion later. Comparing the sender drops results from a worker that is no
            // longer current.
            if (sender != this.backgroundWorker)
                return;

            // A job that threw has no result to read: its error is told instead.
            if (e.Error != null)
            {
                Tracer.TraceException(e.Error, true, ErrorLevel.Error);
                return;
            }

            if (e.Result is OpenFolderBase)
            {
                OpenFolderBase job = e.Result as OpenFolderBase;

                IMailTable mailList = AppContext.Viewer.MailList;

                // Begin and Commit bracket the final batch, as they do for the welcome mail.
                mailList.Begin();
                // Adds the headers the job collected after its last progress report. Without this
                // step, the tail of the folder would be missing from the list.
                mailList.Add(job.headerList.ToArray());
                mailList.Commit();

                StatusActionText = string.Empty;
                StatusActionImage = null;

                // Stop is disabled directly here, so only folder jobs turn it off when they
                // complete.
                this.barItem_StopAction.Enabled = false;

                // An empty folder result brings up the welcome mail. Any non-empty result marks it
                // as shown, so it does not appear later.
                if (mailList.Count == 0)
                {
                    _ShowWelcomePage();
                }
                else
                {
                    _welcomeShown = true;
                }

                // After the folder is listed, the job's first file, when it yields a header, opens
                // in its own window.
                if (job.OpenFile)
                {
                    List<MyMailHeader> headerlist = new List<MyMailHeader>();

                    // Only the first file is opened separately, and only when a header can be
                    // built from it.
                    MyMailHeader mail = job.MailHeaderFromFile(job.FirstFile);

                    if (mail != null)
                        headerlist.Add(mail);

                    if (headerlist.Count == 1)
                    {
                        new ActionOpenSeparate(headerlist[0]).Run();
                    }
                }

            }
            else if (e.Result is ExportJob)
            {
                // An export job closes its progress form and clears the status bar. The mail list
                // is not touched.
                this.CancelProgressForm();
                // A step equal to the total hides the progress bar.
                this.SetProgressStatus(1, 1);

                this.StatusActionText = string.Empty;
                this.StatusActionImage = null;
            }
        }

        /// <summary>
        /// Called only from folder completion, and only when the folder produced no mails.
        /// </summary>
        private void _ShowWelcomePage()
        {
            // Shown at most once per process. The static flag is set even when the welcome file is
            // missing or the list is not empty.
            if (!_welcomeShown)
            {
                IMailTable table = AppContext.Viewer.MailList;

                if (table.Count < 1)
                {
                    if (File.Exists(AppContext.WelcomeEmailFile))
                    {
                        string[] files = new string[] { AppContext.WelcomeEmailFile };

                        // The welcome file's headers are collected into the table between Begin
                        // and Commit, as folder results are.
                        table.Begin();
                        Zaltenor.MV.Mail.MailManagerReplacementHelper.CollectHeaders(files, table);
                        table.Commit();
                    }
                }

                _welcomeShown = true;
            }
        }

        /// <summary>
        /// Public entry point for background jobs. It passes the job straight to RunJobAsync.
        /// </summary>
        public void ScheduleJob(IJob job)
        {
            this.RunJobAsync(job);
        }

        /// <summary>
        /// Only one background job runs at a time. The previous job is stopped, its worker
        /// disposed, and a new worker wired up; the designer-created worker is the first one
        /// replaced.
        /// </summary>
        private void RunJobAsync(IJob job)
        {
            // Before the first job this is the designer's worker. After that it is the worker from
            // the previous call.
            if (this.backgroundWorker != null)
            {
                this.StopBackgroundJob();
                this.backgroundWorker.Dispose();
                this.backgroundWorker = null;
            }

            // Each job gets a fresh worker with progress reporting and cancellation turned on,
            // wired to the same three handlers as the designer's worker.
            var worker = new BackgroundWorker() { WorkerReportsProgress = true, WorkerSupportsCancellation = true };

            worker.DoWork          += new DoWorkEventHandler(this.backgroundWorker_DoWork);
            worker.ProgressChanged += new ProgressChangedEventHandler(this.backgroundWorker_ProgressChanged);
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.backgroundWorker_RunWorkerCompleted);

            this.backgroundWorker = worker;

            // The job is kept so StopBackgroundJob can tell it to stop directly, in addition to
            // cancelling the worker.
            this.executingJob = job;
            // The job becomes e.Argument in backgroundWorker_DoWork. A fresh worker is never busy,
            // so this call does not meet a running operation.
            this.backgroundWorker.RunWorkerAsync(job);

            // Enabled here. RunWorkerCompleted disables it after a folder job, and the Stop
            // handler disables it on stop.
            this.barItem_StopAction.Enabled = true;
        }


        /// <summary>
        /// Relies on backgroundWorker being non-null. The designer creates it, and RunJobAsync
        /// replaces it within one call without leaving it null.
        /// </summary>
        private void StopBackgroundJob()
        {
            if (this.executingJob != null)
            {
                // The job is told to stop and forgotten before the worker is asked to cancel.
                this.executingJob.Stop();
                this.executingJob = null;
            }

            // CancelAsync only sets CancellationPending and needs WorkerSupportsCancellation,
            // which both the designer and RunJobAsync set to true. Completion still arrives later
            // through RunWorkerCompleted.
            this.backgroundWorker.CancelAsync();
        }

        private void _BarItem_StopAction_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Stops both the background job and the current ActionManager action.
            this.StopBackgroundJob();
            ActionManager.StopCurrent();

            // Disabled after stopping. The next action start or job enables it again.
            this.barItem_StopAction.Enabled = false;
        }
        #endregion // JOB

        internal void EnableLayoutButtons(bool enabled)
        {
        }

        internal void EnableZoomControl(bool enabled)
        {
        }

        internal void ShowInfo(int? count)
        {
        }

        #region Designer

        /// <summary>
        /// Holds the components the designer creates with this container, such as the bar and dock
        /// managers, the image collections and the popup menu.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Disposing the container releases those components. The background worker is created
        /// without the container, so it is not among them.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the bars, dock panels and controls and wires most handlers used above, such as
        /// each item's ItemClick plus FormClosing, Load, DragOver and DragDrop. Bar item captions
        /// starting with an underscore are placeholders that _LocalizeBarItems replaces.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            DevExpress.XtraEditors.Controls.EditorButtonImageOptions editorButtonImageOptions1 = new DevExpress.XtraEditors.Controls.EditorButtonImageOptions();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject1 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject2 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject3 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject4 = new DevExpress.Utils.SerializableAppearanceObject();
            this.defaultLookAndFeel1 = new DevExpress.LookAndFeel.DefaultLookAndFeel(this.components);
            this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
            this.barToolBar = new DevExpress.XtraBars.Bar();
            this.barItem_OpenFile = new DevExpress.XtraBars.BarLargeButtonItem();
            this.barItem_MailReply = new DevExpress.XtraBars.BarLargeButtonItem();
            this.barItem_MailReplyAll = new DevExpress.XtraBars.BarLargeButtonItem();
            this.barItem_MailForward = new DevExpress.XtraBars.BarLargeButtonItem();
            this.barItem_SearchLargeButton = new DevExpress.XtraBars.BarLargeButtonItem();
            this.barItem_PrintMail = new DevExpress.XtraBars.BarLargeButtonItem();
            this.barItem_StopAction = new DevExpress.XtraBars.BarLargeButtonItem();
            this.barItem_AddPdf = new DevExpress.XtraBars.BarLargeButtonItem();
            this.barItem_ExportMail = new DevExpress.XtraBars.BarLargeButtonItem();
            this.barEditProfiles = new DevExpress.XtraBars.BarEditItem();
            this.repositoryItemComboBox1 = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.barExportEditProfile = new DevExpress.XtraBars.BarLargeButtonItem();
            this.barExportNewProfile = new DevExpress.XtraBars.BarLargeButtonItem();
            this.barExportDeleteProfile = new DevExpress.XtraBars.BarLargeButtonItem();
            this.barItem_SearchEdit = new DevExpress.XtraBars.BarEditItem();
            this.repositoryItemButtonEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.barMenuBar = new DevExpress.XtraBars.Bar();
            this.barItem_MenuFile = new DevExpress.XtraBars.BarSubItem();
            this.barItem_PrintPreview = new DevExpress.XtraBars.BarButtonItem();
            this.barItem_Settings = new DevExpress.XtraBars.BarButtonItem();
            this.barItem_FileAssociation = new DevExpress.XtraBars.BarButtonItem();
            this.barItem_AppExit = new DevExpress.XtraBars.BarButtonItem();
            this.barItem_MenuMail = new DevExpress.XtraBars.BarSubItem();
            this.barItem_OpenMail = new DevExpress.XtraBars.BarButtonItem();
            this.barItem_SaveMail = new DevExpress.XtraBars.BarButtonItem();
            this.barItem_SaveMailAs = new DevExpress.XtraBars.BarLargeButtonItem();
            this.barItem_DeleteMail = new DevExpress.XtraBars.BarLargeButtonItem();
            this.barItem_PropertiesMail = new DevExpress.XtraBars.BarButtonItem();
            this.barItem_MenuExport = new DevExpress.XtraBars.BarSubItem();
            this.barExportRestoreProfiles = new DevExpress.XtraBars.BarButtonItem();
            this.barItem_MenuView = new DevExpress.XtraBars.BarSubItem();
            this.barItem_PlainTextBody = new DevExpress.XtraBars.BarCheckItem();
            this.barItem_ExplorerTreeVisible = new DevExpress.XtraBars.BarCheckItem();
            this.barItem_FavoritesTreeVisible = new DevExpress.XtraBars.BarCheckItem();
            this.barItem_MailListVisible = new DevExpress.XtraBars.BarCheckItem();
            this.barItem_CustomiseBars = new DevExpress.XtraBars.BarButtonItem();
            this.barItem_MenuHelp = new DevExpress.XtraBars.BarSubItem();
            this.barItem_Help = new DevExpress.XtraBars.BarButtonItem();
            this.barItem_Registration = new DevExpress.XtraBars.BarButtonItem();
            this.barItem_BuyNow = new DevExpress.XtraBars.BarButtonItem();
            this.barItem_StartLogging = new DevExpress.XtraBars.BarCheckItem();
            this.barItem_OpenLogFile = new DevExpress.XtraBars.BarButtonItem();
            this.barItem_CheckUpdates = new DevExpress.XtraBars.BarButtonItem();
            this.barItem_UpdateSettings = new DevExpress.XtraBars.BarButtonItem();
            this.barItem_ConnectWithUs = new DevExpress.XtraBars.BarButtonItem();
            this.barItem_About = new DevExpress.XtraBars.BarButtonItem();
            this.barStatusBar = new DevExpress.XtraBars.Bar();
            this.barItem_ActionStatusBar = new DevExpress.XtraBars.BarStaticItem();
            this.barItem_ProgressSpace = new DevExpress.XtraBars.BarStaticItem();
            this.barItem_StatusProgressBar = new DevExpress.XtraBars.BarEditItem();
            this.repositoryItemProgressBar = new DevExpress.XtraEditors.Repository.RepositoryItemProgressBar();
            this.barItem_StatusInfoBar = new DevExpress.XtraBars.BarStaticItem();
            this.beiZoom = new DevExpress.XtraBars.BarEditItem();
            this.repositoryItemZoomTrackBar1 = new DevExpress.XtraEditors.Repository.RepositoryItemZoomTrackBar();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.dockManager1 = new DevExpress.XtraBars.Docking.DockManager(this.components);
            this.imageCollection16x16 = new DevExpress.Utils.ImageCollection(this.components);
            this.panelContainer1 = new DevExpress.XtraBars.Docking.DockPanel();
            this.dockPanel_ExplorerTree = new DevExpress.XtraBars.Docking.DockPanel();
            this.controlContainer1 = new DevExpress.XtraBars.Docking.ControlContainer();
            this.explorerTreeControl1 = new Zaltenor.MV.Controls.ExplorerTree();
            this.dockPanel_FavoritesTree = new DevExpress.XtraBars.Docking.DockPanel();
            this.controlContainer2 = new DevExpress.XtraBars.Docking.ControlContainer();
            this.favoritesTree1 = new Zaltenor.MV.Controls.FavoritesTree();
            this.dockPanel_MailList = new DevExpress.XtraBars.Docking.DockPanel();
            this.dockPanel1_Container = new DevExpress.XtraBars.Docking.ControlContainer();
            this.mailListControl1 = new Zaltenor.MV.Controls.MailListControl();
            this.barItem_SelectAll = new DevExpress.XtraBars.BarButtonItem();
            this.barItem_MailListViewMenu = new DevExpress.XtraBars.BarSubItem();
            this.barItem_MailListGroupingVisible = new DevExpress.XtraBars.BarCheckItem();
            this.barItem_MailListSearchVisible = new DevExpress.XtraBars.BarCheckItem();
            this.barItem_EnumerateFolderMessages = new DevExpress.XtraBars.BarButtonItem();
            this.barItem_AddFolderToFavorites = new DevExpress.XtraBars.BarButtonItem();
            this.barItem_EnumerateFolderMessagesRecursive = new DevExpress.XtraBars.BarCheckItem();
            this.imageCollection32x32 = new DevExpress.Utils.ImageCollection(this.components);
            this.repositoryItemMarqueeProgressBar = new DevExpress.XtraEditors.Repository.RepositoryItemMarqueeProgressBar();
            this.repositoryItemTextEdit2 = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.messageViewer1 = new Zaltenor.MV.Ribbon.ucMailViewer();
            this.barLargeButtonItem1 = new DevExpress.XtraBars.BarLargeButtonItem();
            this.barLargeButtonItem2 = new DevExpress.XtraBars.BarLargeButtonItem();
            this.popupMailListMenu = new DevExpress.XtraBars.PopupMenu(this.components);
            this.backgroundWorker = new System.ComponentModel.BackgroundWorker();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemButtonEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemProgressBar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemZoomTrackBar1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dockManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection16x16)).BeginInit();
            this.panelContainer1.SuspendLayout();
            this.dockPanel_ExplorerTree.SuspendLayout();
            this.controlContainer1.SuspendLayout();
            this.dockPanel_FavoritesTree.SuspendLayout();
            this.controlContainer2.SuspendLayout();
            this.dockPanel_MailList.SuspendLayout();
            this.dockPanel1_Container.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection32x32)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemMarqueeProgressBar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMailListMenu)).BeginInit();
            this.SuspendLayout();
            // 
            // defaultLookAndFeel1
            // 
            this.defaultLookAndFeel1.LookAndFeel.SkinName = "Seven Classic";
            // 
            // barManager1
            // 
            this.barManager1.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.barToolBar,
            this.barMenuBar,
            this.barStatusBar});
            this.barManager1.DockControls.Add(this.barDockControlTop);
            this.barManager1.DockControls.Add(this.barDockControlBottom);
            this.barManager1.DockControls.Add(this.barDockControlLeft);
            this.barManager1.DockControls.Add(this.barDockControlRight);
            this.barManager1.DockManager = this.dockManager1;
            this.barManager1.Form = this;
            this.barManager1.Images = this.imageCollection16x16;
            this.barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.barItem_ActionStatusBar,
            this.barItem_StatusProgressBar,
            this.barItem_OpenFile,
            this.barItem_StatusInfoBar,
            this.barItem_MailReply,
            this.barItem_MailReplyAll,
            this.barItem_MailForward,
            this.barItem_MenuFile,
            this.barItem_AppExit,
            this.barItem_MenuView,
            this.barItem_ExplorerTreeVisible,
            this.barItem_MailListVisible,
            this.barItem_CustomiseBars,
            this.barItem_ExportMail,
            this.barItem_StopAction,
            this.barItem_ProgressSpace,
            this.barItem_MenuMail,
            this.barItem_OpenMail,
            this.barItem_SaveMail,
            this.barItem_SaveMailAs,
            this.barItem_PropertiesMail,
            this.barItem_SelectAll,
            this.barItem_FavoritesTreeVisible,
            this.barItem_MailListViewMenu,
            this.barItem_MailListGroupingVisible,
            this.barItem_MailListSearchVisible,
            this.barItem_EnumerateFolderMessages,
            this.barItem_AddFolderToFavorites,
            this.barItem_PrintMail,
            this.barItem_MenuHelp,
            this.barItem_ConnectWithUs,
            this.barItem_About,
            this.barItem_Registration,
            this.barItem_BuyNow,
            this.barItem_DeleteMail,
            this.barItem_StartLogging,
            this.barItem_OpenLogFile,
            this.barItem_Settings,
            this.barItem_FileAssociation,
            this.barItem_CheckUpdates,
            this.barItem_UpdateSettings,
            this.barItem_PrintPreview,
            this.barItem_PlainTextBody,
            this.barItem_EnumerateFolderMessagesRecursive,
            this.barItem_SearchEdit,
            this.barItem_Help,
            this.barItem_SearchLargeButton,
            this.barExportNewProfile,
            this.barExportEditProfile,
            this.barExportDeleteProfile,
            this.barEditProfiles,
            this.barItem_MenuExport,
            this.barItem_AddPdf,
            this.barExportRestoreProfiles,
            this.beiZoom});
            this.barManager1.LargeImages = this.imageCollection32x32;
            this.barManager1.MainMenu = this.barMenuBar;
            this.barManager1.MaxItemId = 87;
            this.barManager1.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemProgressBar,
            this.repositoryItemMarqueeProgressBar,
            this.repositoryItemTextEdit2,
            this.repositoryItemButtonEdit1,
            this.repositoryItemComboBox1,
            this.repositoryItemZoomTrackBar1});
            this.barManager1.StatusBar = this.barStatusBar;
            // 
            // barToolBar
            // 
            this.barToolBar.BarName = "Tools";
            this.barToolBar.DockCol = 0;
            this.barToolBar.DockRow = 1;
            this.barToolBar.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.barToolBar.FloatLocation = new System.Drawing.Point(740, 188);
            this.barToolBar.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.barItem_OpenFile, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(((DevExpress.XtraBars.BarLinkUserDefines)((DevExpress.XtraBars.BarLinkUserDefines.Caption | DevExpress.XtraBars.BarLinkUserDefines.PaintStyle))), this.barItem_MailReply, "Reply", false, true, true, 0, null, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.barItem_MailReplyAll, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItem_MailForward),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItem_SearchLargeButton),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItem_PrintMail),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItem_StopAction),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItem_AddPdf, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItem_ExportMail),
            new DevExpress.XtraBars.LinkPersistInfo(this.barEditProfiles),
            new DevExpress.XtraBars.LinkPersistInfo(this.barExportEditProfile),
            new DevExpress.XtraBars.LinkPersistInfo(this.barExportNewProfile),
            new DevExpress.XtraBars.LinkPersistInfo(this.barExportDeleteProfile),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.Width, this.barItem_SearchEdit, "", true, true, true, 168)});
            this.barToolBar.OptionsBar.UseWholeRow = true;
            this.barToolBar.Text = "Tools";
            // 
            // barItem_OpenFile
            // 
            this.barItem_OpenFile.Caption = "_OpenFile";
            this.barItem_OpenFile.Id = 8;
            this.barItem_OpenFile.ImageOptions.ImageIndex = 5;
            this.barItem_OpenFile.ImageOptions.LargeImageIndex = 0;
            this.barItem_OpenFile.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.O));
            this.barItem_OpenFile.Name = "barItem_OpenFile";
            this.barItem_OpenFile.ShowCaptionOnBar = false;
            this.barItem_OpenFile.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this._BarItem_OpenFile_ItemClick);
            // 
            // barItem_MailReply
            // 
            this.barItem_MailReply.Caption = "_MailReply";
            this.barItem_MailReply.Id = 12;
            this.barItem_MailReply.ImageOptions.ImageIndex = 7;
            this.barItem_MailReply.ImageOptions.LargeImageIndex = 2;
            this.barItem_MailReply.Name = "barItem_MailReply";
            this.barItem_MailReply.ShowCaptionOnBar = false;
            this.barItem_MailReply.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this._BarItem_MailReply_ItemClick);
            // 
            // barItem_MailReplyAll
            // 
            this.barItem_MailReplyAll.Caption = "_MailReplyAll";
            this.barItem_MailReplyAll.Id = 76;
            this.barItem_MailReplyAll.ImageOptions.ImageIndex = 17;
            this.barItem_MailReplyAll.ImageOptions.LargeImageIndex = 13;
            this.barItem_MailReplyAll.Name = "barItem_MailReplyAll";
            this.barItem_MailReplyAll.ShowCaptionOnBar = false;
            this.barItem_MailReplyAll.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barItem_MailReplyAll_ItemClick);
            // 
            // barItem_MailForward
            // 
            this.barItem_MailForward.Caption = "_MailForward";
            this.barItem_MailForward.Enabled = false;
            this.barItem_MailForward.Id = 13;
            this.barItem_MailForward.ImageOptions.ImageIndex = 8;
            this.barItem_MailForward.ImageOptions.LargeImageIndex = 3;
            this.barItem_MailForward.Name = "barItem_MailForward";
            this.barItem_MailForward.ShowCaptionOnBar = false;
            this.barItem_MailForward.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this._BarItem_MailForward_ItemClick);
            // 
            // barItem_SearchLargeButton
            // 
            this.barItem_SearchLargeButton.Caption = "_SearchLargeButton";
            this.barItem_SearchLargeButton.Id = 75;
            this.barItem_SearchLargeButton.ImageOptions.ImageIndex = 11;
            this.barItem_SearchLargeButton.ImageOptions.LargeImageIndex = 4;
            this.barItem_SearchLargeButton.ItemShortcut = new DevExpress.XtraBars.BarShortcut(((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Shift) | System.Windows.Forms.Keys.F))));
            this.barItem_SearchLargeButton.Name = "barItem_SearchLargeButton";
            this.barItem_SearchLargeButton.ShowCaptionOnBar = false;
            this.barItem_SearchLargeButton.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this._BarItem_SearchLargeButton_ItemClick);
            // 
            // barItem_PrintMail
            // 
            this.barItem_PrintMail.Caption = "_PrintMail";
            this.barItem_PrintMail.Id = 57;
            this.barItem_PrintMail.ImageOptions.ImageIndex = 13;
            this.barItem_PrintMail.ImageOptions.LargeImageIndex = 6;
            this.barItem_PrintMail.Name = "barItem_PrintMail";
            this.barItem_PrintMail.ShowCaptionOnBar = false;
            this.barItem_PrintMail.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barItem_PrintMail_ItemClick);
            // 
            // barItem_StopAction
            // 
            this.barItem_StopAction.Caption = "_StopAction";
            this.barItem_StopAction.Id = 27;
            this.barItem_StopAction.ImageOptions.ImageIndex = 6;
            this.barItem_StopAction.ImageOptions.LargeImageIndex = 1;
            this.barItem_StopAction.Name = "barItem_StopAction";
            this.barItem_StopAction.ShowCaptionOnBar = false;
            this.barItem_StopAction.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this._BarItem_StopAction_ItemClick);
            // 
            // barItem_AddPdf
            // 
            this.barItem_AddPdf.Caption = "_Add2PDF";
            this.barItem_AddPdf.Id = 83;
            this.barItem_AddPdf.ImageOptions.ImageIndex = 22;
            this.barItem_AddPdf.ImageOptions.LargeImageIndex = 21;
            this.barItem_AddPdf.Name = "barItem_AddPdf";
            this.barItem_AddPdf.ShowCaptionOnBar = false;
            this.barItem_AddPdf.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barItem_AddPdf_ItemClick);
            // 
            // barItem_ExportMail
            // 
            this.barItem_ExportMail.Caption = "_ExportMail";
            this.barItem_ExportMail.Enabled = false;
            this.barItem_ExportMail.Id = 28;
            this.barItem_ExportMail.ImageOptions.ImageIndex = 12;
            this.barItem_ExportMail.ImageOptions.LargeImageIndex = 5;
            this.barItem_ExportMail.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.E));
            this.barItem_ExportMail.Name = "barItem_ExportMail";
            this.barItem_ExportMail.ShowCaptionOnBar = false;
            this.barItem_ExportMail.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this._BarItem_ExportMail_ItemClick);
            // 
            // barEditProfiles
            // 
            this.barEditProfiles.Caption = "Export Profiles";
            this.barEditProfiles.Edit = this.repositoryItemComboBox1;
            this.barEditProfiles.EditWidth = 260;
            this.barEditProfiles.Id = 81;
            this.barEditProfiles.Name = "barEditProfiles";
            this.barEditProfiles.EditValueChanged += new System.EventHandler(this.barEditProfiles_EditValueChanged);
            // 
            // repositoryItemComboBox1
            // 
            this.repositoryItemComboBox1.AllowNullInput = DevExpress.Utils.DefaultBoolean.False;
            this.repositoryItemComboBox1.AutoHeight = false;
            this.repositoryItemComboBox1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemComboBox1.Name = "repositoryItemComboBox1";
            this.repositoryItemComboBox1.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // 
            // barExportEditProfile
            // 
            this.barExportEditProfile.Caption = "_Edit profile";
            this.barExportEditProfile.Id = 78;
            this.barExportEditProfile.ImageOptions.ImageIndex = 19;
            this.barExportEditProfile.ImageOptions.LargeImageIndex = 14;
            this.barExportEditProfile.ItemShortcut = new DevExpress.XtraBars.BarShortcut(((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Shift) | System.Windows.Forms.Keys.E))));
            this.barExportEditProfile.Name = "barExportEditProfile";
            this.barExportEditProfile.ShowCaptionOnBar = false;
            this.barExportEditProfile.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barExportEditProfile_ItemClick);
            // 
            // barExportNewProfile
            // 
            this.barExportNewProfile.Caption = "_New profile";
            this.barExportNewProfile.Id = 77;
            this.barExportNewProfile.ImageOptions.ImageIndex = 20;
            this.barExportNewProfile.ImageOptions.LargeImageIndex = 20;
            this.barExportNewProfile.Name = "barExportNewProfile";
            this.barExportNewProfile.ShowCaptionOnBar = false;
            this.barExportNewProfile.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barExportNewProfile_ItemClick);
            // 
            // barExportDeleteProfile
            // 
            this.barExportDeleteProfile.Caption = "_Delete profile";
            this.barExportDeleteProfile.Id = 79;
            this.barExportDeleteProfile.ImageOptions.ImageIndex = 18;
            this.barExportDeleteProfile.ImageOptions.LargeImageIndex = 16;
            this.barExportDeleteProfile.Name = "barExportDeleteProfile";
            this.barExportDeleteProfile.ShowCaptionOnBar = false;
            this.barExportDeleteProfile.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barExportDeleteProfile_ItemClick);
            // 
            // barItem_SearchEdit
            // 
            this.barItem_SearchEdit.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            this.barItem_SearchEdit.Caption = "_SearchEdit";
            this.barItem_SearchEdit.Edit = this.repositoryItemButtonEdit1;
            this.barItem_SearchEdit.Id = 73;
            this.barItem_SearchEdit.Name = "barItem_SearchEdit";
            // 
            // repositoryItemButtonEdit1
            // 
            this.repositoryItemButtonEdit1.AutoHeight = false;
            editorButtonImageOptions1.EnableTransparency = false;
            editorButtonImageOptions1.Image = ((System.Drawing.Image)(resources.GetObject("editorButtonImageOptions1.Image")));
            this.repositoryItemButtonEdit1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph, "_fvsdfsdf", -1, true, true, false, editorButtonImageOptions1, new DevExpress.Utils.KeyShortcut((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.F)), serializableAppearanceObject1, serializableAppearanceObject2, serializableAppearanceObject3, serializableAppearanceObject4, "", null, null, DevExpress.Utils.ToolTipAnchor.Default)});
            this.repositoryItemButtonEdit1.Name = "repositoryItemButtonEdit1";
            this.repositoryItemButtonEdit1.NullText = "_<search mask>";
            this.repositoryItemButtonEdit1.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this._BarItem_SearchEdit_ButtonClick);
            this.repositoryItemButtonEdit1.EditValueChanged += new System.EventHandler(this._BarItem_SearchEdit_EditValueChanged);
            this.repositoryItemButtonEdit1.KeyDown += new System.Windows.Forms.KeyEventHandler(this._BarItem_SearchEdit_KeyDown);
            // 
            // barMenuBar
            // 
            this.barMenuBar.BarName = "Main menu";
            this.barMenuBar.DockCol = 0;
            this.barMenuBar.DockRow = 0;
            this.barMenuBar.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.barMenuBar.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barItem_MenuFile),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItem_MenuMail),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItem_MenuExport),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItem_MenuView),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItem_MenuHelp)});
            this.barMenuBar.OptionsBar.MultiLine = true;
            this.barMenuBar.OptionsBar.UseWholeRow = true;
            this.barMenuBar.Text = "Main menu";
            // 
            // barItem_MenuFile
            // 
            this.barItem_MenuFile.Caption = "_MenuFile";
            this.barItem_MenuFile.Id = 15;
            this.barItem_MenuFile.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barItem_OpenFile),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItem_PrintMail, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItem_PrintPreview),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItem_Settings, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItem_FileAssociation),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItem_AppExit, true)});
            this.barItem_MenuFile.Name = "barItem_MenuFile";
            // 
            // barItem_PrintPreview
            // 
            this.barItem_PrintPreview.Caption = "_PrintPreview";
            this.barItem_PrintPreview.Id = 70;
            this.barItem_PrintPreview.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.P));
            this.barItem_PrintPreview.Name = "barItem_PrintPreview";
            this.barItem_PrintPreview.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barItem_PrintPreview_ItemClick);
            // 
            // barItem_Settings
            // 
            this.barItem_Settings.Caption = "_Settings";
            this.barItem_Settings.Id = 67;
            this.barItem_Settings.ImageOptions.ImageIndex = 16;
            this.barItem_Settings.ImageOptions.LargeImageIndex = 12;
            this.barItem_Settings.Name = "barItem_Settings";
            this.barItem_Settings.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this._BarItem_Settings_ItemClick);
            // 
            // barItem_FileAssociation
            // 
            this.barItem_FileAssociation.Caption = "_Associations";
            this.barItem_FileAssociation.Id = 90;
            this.barItem_FileAssociation.Name = "barItem_FileAssociation";
            this.barItem_FileAssociation.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barItem_FileAssociation_ItemClick);
            // 
            // barItem_AppExit
            // 
            this.barItem_AppExit.Caption = "_AppExit";
            this.barItem_AppExit.Id = 16;
            this.barItem_AppExit.Name = "barItem_AppExit";
            this.barItem_AppExit.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this._BarItem_AppExit_ItemClick);
            // 
            // barItem_MenuMail
            // 
            this.barItem_MenuMail.Caption = "_MenuMail";
            this.barItem_MenuMail.Id = 34;
            this.barItem_MenuMail.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barItem_OpenMail),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItem_SaveMail, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItem_SaveMailAs),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItem_DeleteMail),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItem_SearchLargeButton),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItem_MailReply, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItem_MailReplyAll),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItem_MailForward),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItem_PropertiesMail, true)});
            this.barItem_MenuMail.Name = "barItem_MenuMail";
            // 
            // barItem_OpenMail
            // 
            this.barItem_OpenMail.Caption = "_OpenMail";
            this.barItem_OpenMail.Id = 35;
            this.barItem_OpenMail.Name = "barItem_OpenMail";
            this.barItem_OpenMail.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this._BarItem_OpenMail_ItemClick);
            // 
            // barItem_SaveMail
            // 
            this.barItem_SaveMail.Caption = "_SaveMail";
            this.barItem_SaveMail.Id = 37;
            this.barItem_SaveMail.ImageOptions.ImageIndex = 14;
            this.barItem_SaveMail.ImageOptions.LargeImageIndex = 7;
            this.barItem_SaveMail.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.S));
            this.barItem_SaveMail.Name = "barItem_SaveMail";
            this.barItem_SaveMail.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this._BarItem_SaveMail_ItemClick);
            // 
            // barItem_SaveMailAs
            // 
            this.barItem_SaveMailAs.Caption = "_SaveMailAs";
            this.barItem_SaveMailAs.Id = 38;
            this.barItem_SaveMailAs.ImageOptions.ImageIndex = 21;
            this.barItem_SaveMailAs.ImageOptions.LargeImageIndex = 18;
            this.barItem_SaveMailAs.ItemShortcut = new DevExpress.XtraBars.BarShortcut(((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Shift) | System.Windows.Forms.Keys.S))));
            this.barItem_SaveMailAs.Name = "barItem_SaveMailAs";
            this.barItem_SaveMailAs.ShowCaptionOnBar = false;
            this.barItem_SaveMailAs.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this._BarItem_SaveMailAs_ItemClick);
            // 
            // barItem_DeleteMail
            // 
            this.barItem_DeleteMail.Caption = "_DeleteMail";
            this.barItem_DeleteMail.Id = 62;
            this.barItem_DeleteMail.ImageOptions.ImageIndex = 15;
            this.barItem_DeleteMail.ImageOptions.LargeImageIndex = 11;
            this.barItem_DeleteMail.Name = "barItem_DeleteMail";
            this.barItem_DeleteMail.ShowCaptionOnBar = false;
            this.barItem_DeleteMail.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this._BarItem_DeleteMail_ItemClick);
            // 
            // barItem_PropertiesMail
            // 
            this.barItem_PropertiesMail.Caption = "_PropertiesMail";
            this.barItem_PropertiesMail.Id = 40;
            this.barItem_PropertiesMail.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.Enter));
            this.barItem_PropertiesMail.Name = "barItem_PropertiesMail";
            this.barItem_PropertiesMail.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this._BarItem_PropertiesMail_ItemClick);
            // 
            // barItem_MenuExport
            // 
            this.barItem_MenuExport.Caption = "_MenuExport";
            this.barItem_MenuExport.Id = 82;
            this.barItem_MenuExport.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barItem_ExportMail),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItem_AddPdf),
            new DevExpress.XtraBars.LinkPersistInfo(this.barExportEditProfile, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barExportNewProfile),
            new DevExpress.XtraBars.LinkPersistInfo(this.barExportDeleteProfile),
            new DevExpress.XtraBars.LinkPersistInfo(this.barExportRestoreProfiles, true)});
            this.barItem_MenuExport.Name = "barItem_MenuExport";
            // 
            // barExportRestoreProfiles
            // 
            this.barExportRestoreProfiles.Caption = "Restore defaults";
            this.barExportRestoreProfiles.Id = 84;
            this.barExportRestoreProfiles.Name = "barExportRestoreProfiles";
            this.barExportRestoreProfiles.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barExportRestoreProfiles_ItemClick);
            // 
            // barItem_MenuView
            // 
            this.barItem_MenuView.Caption = "_MenuView";
            this.barItem_MenuView.Id = 17;
            this.barItem_MenuView.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barItem_PlainTextBody),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItem_ExplorerTreeVisible, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItem_FavoritesTreeVisible),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItem_MailListVisible),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItem_CustomiseBars, true)});
            this.barItem_MenuView.Name = "barItem_MenuView";
            // 
            // barItem_PlainTextBody
            // 
            this.barItem_PlainTextBody.Caption = "_Use plain text body";
            this.barItem_PlainTextBody.Id = 71;
            this.barItem_PlainTextBody.Name = "barItem_PlainTextBody";
            this.barItem_PlainTextBody.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this._BarItem_PlainTextBody_CheckedChanged);
            // 
            // barItem_ExplorerTreeVisible
            // 
            this.barItem_ExplorerTreeVisible.Caption = "_ExplorerTreeVisible";
            this.barItem_ExplorerTreeVisible.Id = 21;
            this.barItem_ExplorerTreeVisible.ImageOptions.ImageIndex = 4;
            this.barItem_ExplorerTreeVisible.ImageOptions.LargeImageIndex = 8;
            this.barItem_ExplorerTreeVisible.Name = "barItem_ExplorerTreeVisible";
            this.barItem_ExplorerTreeVisible.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this._BarItem_ExplorerTreeVisible_CheckedChanged);
            // 
            // barItem_FavoritesTreeVisible
            // 
            this.barItem_FavoritesTreeVisible.Caption = "_FavoritesTreeVisible";
            this.barItem_FavoritesTreeVisible.Id = 42;
            this.barItem_FavoritesTreeVisible.ImageOptions.ImageIndex = 10;
            this.barItem_FavoritesTreeVisible.ImageOptions.LargeImageIndex = 10;
            this.barItem_FavoritesTreeVisible.Name = "barItem_FavoritesTreeVisible";
            this.barItem_FavoritesTreeVisible.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this._BarItem_FavoritesTreeVisible_CheckedChanged);
            // 
            // barItem_MailListVisible
            // 
            this.barItem_MailListVisible.Caption = "_MailListVisible";
            this.barItem_MailListVisible.Id = 22;
            this.barItem_MailListVisible.ImageOptions.ImageIndex = 9;
            this.barItem_MailListVisible.ImageOptions.LargeImageIndex = 9;
            this.barItem_MailListVisible.Name = "barItem_MailListVisible";
            this.barItem_MailListVisible.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this._BarItem_MailListVisible_CheckedChanged);
            // 
            // barItem_CustomiseBars
            // 
            this.barItem_CustomiseBars.Caption = "_CustomiseBars";
            this.barItem_CustomiseBars.Id = 23;
            this.barItem_CustomiseBars.Name = "barItem_CustomiseBars";
            this.barItem_CustomiseBars.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this._BarItem_CustomiseBars_ItemClick);
            // 
            // barItem_MenuHelp
            // 
            this.barItem_MenuHelp.Caption = "_MenuHelp";
            this.barItem_MenuHelp.Id = 58;
            this.barItem_MenuHelp.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barItem_Help, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItem_Registration, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItem_BuyNow),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItem_StartLogging, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItem_OpenLogFile),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItem_CheckUpdates, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItem_UpdateSettings),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItem_ConnectWithUs, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItem_About)});
            this.barItem_MenuHelp.Name = "barItem_MenuHelp";
            // 
            // barItem_Help
            // 
            this.barItem_Help.Caption = "_Help";
            this.barItem_Help.Id = 74;
            this.barItem_Help.Name = "barItem_Help";
            this.barItem_Help.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this._BarItem_Help_ItemClick);
            // 
            // barItem_Registration
            // 
            this.barItem_Registration.Caption = "_Registration";
            this.barItem_Registration.Id = 60;
            this.barItem_Registration.Name = "barItem_Registration";
            this.barItem_Registration.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this._BarItem_Registration_ItemClick);
            // 
            // barItem_BuyNow
            // 
            this.barItem_BuyNow.Caption = "_BuyNow";
            this.barItem_BuyNow.Id = 61;
            this.barItem_BuyNow.Name = "barItem_BuyNow";
            this.barItem_BuyNow.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this._BarItem_BuyNow_ItemClick);
            // 
            // barItem_StartLogging
            // 
            this.barItem_StartLogging.Caption = "_StartLogging";
            this.barItem_StartLogging.Id = 64;
            this.barItem_StartLogging.Name = "barItem_StartLogging";
            this.barItem_StartLogging.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this._BarItem_StartLogging_ItemClick);
            // 
            // barItem_OpenLogFile
            // 
            this.barItem_OpenLogFile.Caption = "_OpenLogFile";
            this.barItem_OpenLogFile.Enabled = false;
            this.barItem_OpenLogFile.Id = 66;
            this.barItem_OpenLogFile.Name = "barItem_OpenLogFile";
            this.barItem_OpenLogFile.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this._BarItem_OpenLogFile_ItemClick);
            // 
            // barItem_CheckUpdates
            // 
            this.barItem_CheckUpdates.Caption = "_Check for updates";
            this.barItem_CheckUpdates.Id = 68;
            this.barItem_CheckUpdates.Name = "barItem_CheckUpdates";
            this.barItem_CheckUpdates.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItem1_ItemClick);
            // 
            // barItem_UpdateSettings
            // 
            this.barItem_UpdateSettings.Caption = "_Update settings";
            this.barItem_UpdateSettings.Id = 69;
            this.barItem_UpdateSettings.Name = "barItem_UpdateSettings";
            this.barItem_UpdateSettings.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItem2_ItemClick);
            // 
            // barItem_ConnectWithUs
            // 
            this.barItem_ConnectWithUs.Caption = "_Connect with us";
            this.barItem_ConnectWithUs.Id = 160;
            this.barItem_ConnectWithUs.Name = "barItem_ConnectWithUs";
            this.barItem_ConnectWithUs.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this._barItem_ConnectWithUs_ItemClick);
            // 
            // barItem_About
            // 
            this.barItem_About.Caption = "_About";
            this.barItem_About.Id = 59;
            this.barItem_About.Name = "barItem_About";
            this.barItem_About.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this._BarItem_About_ItemClick);
            // 
            // barStatusBar
            // 
            this.barStatusBar.BarName = "Status bar";
            this.barStatusBar.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Bottom;
            this.barStatusBar.DockCol = 0;
            this.barStatusBar.DockRow = 0;
            this.barStatusBar.DockStyle = DevExpress.XtraBars.BarDockStyle.Bottom;
            this.barStatusBar.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.barItem_ActionStatusBar, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItem_ProgressSpace, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItem_StatusProgressBar, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItem_StatusInfoBar, true),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.Width, this.beiZoom, "", false, true, true, 123)});
            this.barStatusBar.OptionsBar.AllowQuickCustomization = false;
            this.barStatusBar.OptionsBar.DrawDragBorder = false;
            this.barStatusBar.OptionsBar.DrawSizeGrip = true;
            this.barStatusBar.OptionsBar.UseWholeRow = true;
            this.barStatusBar.Text = "Status bar";
            // 
            // barItem_ActionStatusBar
            // 
            this.barItem_ActionStatusBar.AutoSize = DevExpress.XtraBars.BarStaticItemSize.Spring;
            this.barItem_ActionStatusBar.Border = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.barItem_ActionStatusBar.Caption = "_ActionStatusBar";
            this.barItem_ActionStatusBar.Id = 0;
            this.barItem_ActionStatusBar.Name = "barItem_ActionStatusBar";
            this.barItem_ActionStatusBar.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.barItem_ActionStatusBar.Size = new System.Drawing.Size(32, 0);
            this.barItem_ActionStatusBar.Width = 32;
            // 
            // barItem_ProgressSpace
            // 
            this.barItem_ProgressSpace.AutoSize = DevExpress.XtraBars.BarStaticItemSize.None;
            this.barItem_ProgressSpace.Border = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.barItem_ProgressSpace.Id = 33;
            this.barItem_ProgressSpace.Name = "barItem_ProgressSpace";
            this.barItem_ProgressSpace.Size = new System.Drawing.Size(70, 0);
            this.barItem_ProgressSpace.Width = 70;
            // 
            // barItem_StatusProgressBar
            // 
            this.barItem_StatusProgressBar.Edit = this.repositoryItemProgressBar;
            this.barItem_StatusProgressBar.EditWidth = 70;
            this.barItem_StatusProgressBar.Id = 3;
            this.barItem_StatusProgressBar.Name = "barItem_StatusProgressBar";
            this.barItem_StatusProgressBar.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            // 
            // repositoryItemProgressBar
            // 
            this.repositoryItemProgressBar.Name = "repositoryItemProgressBar";
            // 
            // barItem_StatusInfoBar
            // 
            this.barItem_StatusInfoBar.AutoSize = DevExpress.XtraBars.BarStaticItemSize.None;
            this.barItem_StatusInfoBar.Caption = "_StatusInfoBar";
            this.barItem_StatusInfoBar.Id = 9;
            this.barItem_StatusInfoBar.Name = "barItem_StatusInfoBar";
            this.barItem_StatusInfoBar.Size = new System.Drawing.Size(200, 0);
            this.barItem_StatusInfoBar.TextAlignment = System.Drawing.StringAlignment.Far;
            this.barItem_StatusInfoBar.Width = 200;
            // 
            // beiZoom
            // 
            this.beiZoom.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            this.beiZoom.Edit = this.repositoryItemZoomTrackBar1;
            this.beiZoom.EditValue = "10";
            this.beiZoom.EditWidth = 150;
            this.beiZoom.Id = 85;
            this.beiZoom.Name = "beiZoom";
            // 
            // repositoryItemZoomTrackBar1
            // 
            this.repositoryItemZoomTrackBar1.Maximum = 20;
            this.repositoryItemZoomTrackBar1.Minimum = 1;
            this.repositoryItemZoomTrackBar1.Name = "repositoryItemZoomTrackBar1";
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
            this.barDockControlTop.Manager = this.barManager1;
            this.barDockControlTop.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.barDockControlTop.Size = new System.Drawing.Size(1140, 81);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 612);
            this.barDockControlBottom.Manager = this.barManager1;
            this.barDockControlBottom.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.barDockControlBottom.Size = new System.Drawing.Size(1140, 35);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 81);
            this.barDockControlLeft.Manager = this.barManager1;
            this.barDockControlLeft.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 531);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(1140, 81);
            this.barDockControlRight.Manager = this.barManager1;
            this.barDockControlRight.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.barDockControlRight.Size = new System.Drawing.Size(0, 531);
            // 
            // dockManager1
            // 
            this.dockManager1.Form = this;
            this.dockManager1.Images = this.imageCollection16x16;
            this.dockManager1.MenuManager = this.barManager1;
            this.dockManager1.RootPanels.AddRange(new DevExpress.XtraBars.Docking.DockPanel[] {
            this.panelContainer1,
            this.dockPanel_MailList});
            this.dockManager1.TopZIndexControls.AddRange(new string[] {
            "DevExpress.XtraBars.BarDockControl",
            "System.Windows.Forms.StatusBar",
            "DevExpress.XtraBars.Ribbon.RibbonStatusBar",
            "DevExpress.XtraBars.Ribbon.RibbonControl"});
            this.dockManager1.VisibilityChanged += new DevExpress.XtraBars.Docking.VisibilityChangedEventHandler(this.dockManager1_VisibilityChanged);
            // 
            // imageCollection16x16
            // 
            this.imageCollection16x16.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imageCollection16x16.ImageStream")));
            this.imageCollection16x16.Images.SetKeyName(0, "FolderClosed16x16.png");
            this.imageCollection16x16.Images.SetKeyName(1, "FolderOpened16x16.png");
            this.imageCollection16x16.Images.SetKeyName(2, "FileExtEML16x16.png");
            this.imageCollection16x16.Images.SetKeyName(3, "FileExtMSG16x16.png");
            this.imageCollection16x16.Images.SetKeyName(4, "Folders16x16.png");
            this.imageCollection16x16.Images.SetKeyName(5, "OpenFile16x16.png");
            this.imageCollection16x16.Images.SetKeyName(6, "StopAction16x16.png");
            this.imageCollection16x16.Images.SetKeyName(7, "ReplyMail16x16.png");
            this.imageCollection16x16.Images.SetKeyName(8, "ForwardMail16x16.png");
            this.imageCollection16x16.Images.SetKeyName(9, "MailList16x16.png");
            this.imageCollection16x16.Images.SetKeyName(10, "Favorites16x16.png");
            this.imageCollection16x16.Images.SetKeyName(11, "Search16x16.png");
            this.imageCollection16x16.Images.SetKeyName(12, "Export16x16.png");
            this.imageCollection16x16.Images.SetKeyName(13, "Printer16x16.png");
            this.imageCollection16x16.Images.SetKeyName(14, "SaveMail16x16.png");
            this.imageCollection16x16.Images.SetKeyName(15, "EMailDelete16x16.png");
            this.imageCollection16x16.Images.SetKeyName(16, "SettingsForm16x16.png");
            this.imageCollection16x16.Images.SetKeyName(17, "ReplyAll16x16__.png");
            this.imageCollection16x16.Images.SetKeyName(18, "ExportProfileDelete.png");
            this.imageCollection16x16.Images.SetKeyName(19, "ExportProfileEdit.png");
            this.imageCollection16x16.Images.SetKeyName(20, "ExportProfileNew.png");
            this.imageCollection16x16.Images.SetKeyName(21, "SaveAs_16.png");
            this.imageCollection16x16.Images.SetKeyName(22, "Add2Pdf_16.png");
            // 
            // panelContainer1
            // 
            this.panelContainer1.ActiveChild = this.dockPanel_ExplorerTree;
            this.panelContainer1.Controls.Add(this.dockPanel_ExplorerTree);
            this.panelContainer1.Controls.Add(this.dockPanel_FavoritesTree);
            this.panelContainer1.Dock = DevExpress.XtraBars.Docking.DockingStyle.Left;
            this.panelContainer1.ID = new System.Guid("2f6c110b-21d0-4d8e-b341-048174346e7e");
            this.panelContainer1.ImageOptions.ImageIndex = 4;
            this.panelContainer1.Location = new System.Drawing.Point(0, 81);
            this.panelContainer1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.panelContainer1.Name = "panelContainer1";
            this.panelContainer1.OriginalSize = new System.Drawing.Size(200, 200);
            this.panelContainer1.Size = new System.Drawing.Size(200, 531);
            this.panelContainer1.Tabbed = true;
            this.panelContainer1.Text = "panelContainer1";
            // 
            // dockPanel_ExplorerTree
            // 
            this.dockPanel_ExplorerTree.Controls.Add(this.controlContainer1);
            this.dockPanel_ExplorerTree.Dock = DevExpress.XtraBars.Docking.DockingStyle.Fill;
            this.dockPanel_ExplorerTree.FloatVertical = true;
            this.dockPanel_ExplorerTree.ID = new System.Guid("fb3228c6-98f7-460d-82b3-ffb5d25bf176");
            this.dockPanel_ExplorerTree.ImageOptions.ImageIndex = 4;
            this.dockPanel_ExplorerTree.Location = new System.Drawing.Point(9, 34);
            this.dockPanel_ExplorerTree.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.dockPanel_ExplorerTree.Name = "dockPanel_ExplorerTree";
            this.dockPanel_ExplorerTree.OriginalSize = new System.Drawing.Size(213, 458);
            this.dockPanel_ExplorerTree.Size = new System.Drawing.Size(180, 458);
            this.dockPanel_ExplorerTree.Text = "_ExplorerTree";
            // 
            // controlContainer1
            // 
            this.controlContainer1.Controls.Add(this.explorerTreeControl1);
            this.controlContainer1.Location = new System.Drawing.Point(0, 0);
            this.controlContainer1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.controlContainer1.Name = "controlContainer1";
            this.controlContainer1.Size = new System.Drawing.Size(180, 458);
            this.controlContainer1.TabIndex = 0;
            // 
            // explorerTreeControl1
            // 
            this.explorerTreeControl1.AllowDrop = true;
            this.explorerTreeControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.explorerTreeControl1.Location = new System.Drawing.Point(0, 0);
            this.explorerTreeControl1.Margin = new System.Windows.Forms.Padding(3, 6, 3, 6);
            this.explorerTreeControl1.Name = "explorerTreeControl1";
            this.explorerTreeControl1.SelectedFolder = "";
            this.explorerTreeControl1.ShowDefaultItemInFolder = true;
            this.explorerTreeControl1.Size = new System.Drawing.Size(180, 458);
            this.explorerTreeControl1.TabIndex = 0;
            // 
            // dockPanel_FavoritesTree
            // 
            this.dockPanel_FavoritesTree.Controls.Add(this.controlContainer2);
            this.dockPanel_FavoritesTree.Dock = DevExpress.XtraBars.Docking.DockingStyle.Fill;
            this.dockPanel_FavoritesTree.ID = new System.Guid("b0fad94e-aea2-485f-a3f1-b116037d9b90");
            this.dockPanel_FavoritesTree.ImageOptions.ImageIndex = 10;
            this.dockPanel_FavoritesTree.Location = new System.Drawing.Point(9, 34);
            this.dockPanel_FavoritesTree.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.dockPanel_FavoritesTree.Name = "dockPanel_FavoritesTree";
            this.dockPanel_FavoritesTree.OriginalSize = new System.Drawing.Size(213, 458);
            this.dockPanel_FavoritesTree.Size = new System.Drawing.Size(180, 458);
            this.dockPanel_FavoritesTree.Text = "_FavoritesTree";
            // 
            // controlContainer2
            // 
            this.controlContainer2.Controls.Add(this.favoritesTree1);
            this.controlContainer2.Location = new System.Drawing.Point(0, 0);
            this.controlContainer2.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.controlContainer2.Name = "controlContainer2";
            this.controlContainer2.Size = new System.Drawing.Size(180, 458);
            this.controlContainer2.TabIndex = 0;
            // 
            // favoritesTree1
            // 
            this.favoritesTree1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.favoritesTree1.Location = new System.Drawing.Point(0, 0);
            this.favoritesTree1.Margin = new System.Windows.Forms.Padding(3, 6, 3, 6);
            this.favoritesTree1.Name = "favoritesTree1";
            this.favoritesTree1.Size = new System.Drawing.Size(180, 458);
            this.favoritesTree1.TabIndex = 0;
            this.favoritesTree1.Load += new System.EventHandler(this.favoritesTree1_Load);
            // 
            // dockPanel_MailList
            // 
            this.dockPanel_MailList.Controls.Add(this.dockPanel1_Container);
            this.dockPanel_MailList.Dock = DevExpress.XtraBars.Docking.DockingStyle.Top;
            this.dockPanel_MailList.FloatVertical = true;
            this.dockPanel_MailList.ID = new System.Guid("6df02ebb-9b5f-42de-9e84-c6298f0a1439");
            this.dockPanel_MailList.ImageOptions.ImageIndex = 9;
            this.dockPanel_MailList.Location = new System.Drawing.Point(200, 81);
            this.dockPanel_MailList.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.dockPanel_MailList.Name = "dockPanel_MailList";
            this.dockPanel_MailList.OriginalSize = new System.Drawing.Size(200, 268);
            this.dockPanel_MailList.Size = new System.Drawing.Size(940, 268);
            this.dockPanel_MailList.Text = "_MailList";
            // 
            // dockPanel1_Container
            // 
            this.dockPanel1_Container.Controls.Add(this.mailListControl1);
            this.dockPanel1_Container.Location = new System.Drawing.Point(9, 34);
            this.dockPanel1_Container.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.dockPanel1_Container.Name = "dockPanel1_Container";
            this.dockPanel1_Container.Size = new System.Drawing.Size(922, 223);
            this.dockPanel1_Container.TabIndex = 0;
            // 
            // mailListControl1
            // 
            this.mailListControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mailListControl1.Location = new System.Drawing.Point(0, 0);
            this.mailListControl1.Margin = new System.Windows.Forms.Padding(3, 6, 3, 6);
            this.mailListControl1.Name = "mailListControl1";
            this.mailListControl1.PopupMenu = null;
            this.mailListControl1.Size = new System.Drawing.Size(922, 223);
            this.mailListControl1.TabIndex = 0;
            // 
            // barItem_SelectAll
            // 
            this.barItem_SelectAll.Caption = "_SelectAll";
            this.barItem_SelectAll.Id = 41;
            this.barItem_SelectAll.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.A));
            this.barItem_SelectAll.Name = "barItem_SelectAll";
            this.barItem_SelectAll.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this._BarItem_SelectAll_ItemClick);
            // 
            // barItem_MailListViewMenu
            // 
            this.barItem_MailListViewMenu.Caption = "_MailListViewMenu";
            this.barItem_MailListViewMenu.Id = 48;
            this.barItem_MailListViewMenu.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barItem_MailListGroupingVisible),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItem_MailListSearchVisible)});
            this.barItem_MailListViewMenu.Name = "barItem_MailListViewMenu";
            // 
            // barItem_MailListGroupingVisible
            // 
            this.barItem_MailListGroupingVisible.Caption = "_MailItemGroupingVisible";
            this.barItem_MailListGroupingVisible.Id = 49;
            this.barItem_MailListGroupingVisible.Name = "barItem_MailListGroupingVisible";
            this.barItem_MailListGroupingVisible.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this._BarItem_MailItemGroupingVisible_CheckedChanged);
            // 
            // barItem_MailListSearchVisible
            // 
            this.barItem_MailListSearchVisible.Caption = "_MailListSearchVisible";
            this.barItem_MailListSearchVisible.Id = 50;
            this.barItem_MailListSearchVisible.Name = "barItem_MailListSearchVisible";
            this.barItem_MailListSearchVisible.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this._BarItem_MailListSearchVisible_CheckedChanged);
            // 
            // barItem_EnumerateFolderMessages
            // 
            this.barItem_EnumerateFolderMessages.Caption = "_EnumerateFolderMessages";
            this.barItem_EnumerateFolderMessages.Id = 51;
            this.barItem_EnumerateFolderMessages.Name = "barItem_EnumerateFolderMessages";
            // 
            // barItem_AddFolderToFavorites
            // 
            this.barItem_AddFolderToFavorites.Caption = "_AddFolderToFavorites";
            this.barItem_AddFolderToFavorites.Id = 53;
            this.barItem_AddFolderToFavorites.ImageOptions.ImageIndex = 10;
            this.barItem_AddFolderToFavorites.Name = "barItem_AddFolderToFavorites";
            this.barItem_AddFolderToFavorites.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this._BarItem_AddFolderToFavorites_ItemClick);
            // 
            // barItem_EnumerateFolderMessagesRecursive
            // 
            this.barItem_EnumerateFolderMessagesRecursive.Caption = "_EnumerateFolderMessagesRecursive";
            this.barItem_EnumerateFolderMessagesRecursive.Id = 72;
            this.barItem_EnumerateFolderMessagesRecursive.Name = "barItem_EnumerateFolderMessagesRecursive";
            // 
            // imageCollection32x32
            // 
            this.imageCollection32x32.ImageSize = new System.Drawing.Size(32, 32);
            this.imageCollection32x32.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imageCollection32x32.ImageStream")));
            this.imageCollection32x32.TransparentColor = System.Drawing.Color.Transparent;
            this.imageCollection32x32.Images.SetKeyName(0, "OpenFile32x32.png");
            this.imageCollection32x32.Images.SetKeyName(1, "StopAction32x32.png");
            this.imageCollection32x32.Images.SetKeyName(2, "ReplyMail32x32.png");
            this.imageCollection32x32.Images.SetKeyName(3, "ForwardMail32x32.png");
            this.imageCollection32x32.Images.SetKeyName(4, "Search32x32.png");
            this.imageCollection32x32.Images.SetKeyName(5, "Export32x32.png");
            this.imageCollection32x32.Images.SetKeyName(6, "Printer32x32.png");
            this.imageCollection32x32.Images.SetKeyName(7, "SaveMail32x32.png");
            this.imageCollection32x32.Images.SetKeyName(8, "Folders32x32.png");
            this.imageCollection32x32.Images.SetKeyName(9, "MailList32x32.png");
            this.imageCollection32x32.Images.SetKeyName(10, "Favorites32x32.png");
            this.imageCollection32x32.Images.SetKeyName(11, "EMailDelete32x32.png");
            this.imageCollection32x32.Images.SetKeyName(12, "SettingsForm32x32.png");
            this.imageCollection32x32.Images.SetKeyName(13, "ReplyAll32x32.png");
            this.imageCollection32x32.Images.SetKeyName(14, "ExportProfileEdit32x32.png");
            this.imageCollection32x32.Images.SetKeyName(15, "ExportProfileSettings32x32.png");
            this.imageCollection32x32.Images.SetKeyName(16, "ExportProfileDelete32x32.png");
            this.imageCollection32x32.Images.SetKeyName(17, "ExportProfileNew32x32.png");
            this.imageCollection32x32.Images.SetKeyName(18, "SaveAs_32.png");
            this.imageCollection32x32.Images.SetKeyName(19, "AddToPDF_1");
            this.imageCollection32x32.Images.SetKeyName(20, "ExportProfileNew32.png");
            this.imageCollection32x32.Images.SetKeyName(21, "AddToPDF_2");
            // 
            // repositoryItemMarqueeProgressBar
            // 
            this.repositoryItemMarqueeProgressBar.Name = "repositoryItemMarqueeProgressBar";
            // 
            // repositoryItemTextEdit2
            // 
            this.repositoryItemTextEdit2.AutoHeight = false;
            this.repositoryItemTextEdit2.Name = "repositoryItemTextEdit2";
            // 
            // messageViewer1
            // 
            this.messageViewer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.messageViewer1.Location = new System.Drawing.Point(200, 349);
            this.messageViewer1.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.messageViewer1.Name = "messageViewer1";
            this.messageViewer1.Size = new System.Drawing.Size(940, 263);
            this.messageViewer1.TabIndex = 4;
            this.messageViewer1.ZoomFactor = 1D;
            // 
            // barLargeButtonItem1
            // 
            this.barLargeButtonItem1.Caption = "Open";
            this.barLargeButtonItem1.Id = 8;
            this.barLargeButtonItem1.MinSize = new System.Drawing.Size(48, 48);
            this.barLargeButtonItem1.Name = "barLargeButtonItem1";
            // 
            // barLargeButtonItem2
            // 
            this.barLargeButtonItem2.Caption = "Open";
            this.barLargeButtonItem2.Id = 8;
            this.barLargeButtonItem2.MinSize = new System.Drawing.Size(48, 48);
            this.barLargeButtonItem2.Name = "barLargeButtonItem2";
            // 
            // popupMailListMenu
            // 
            this.popupMailListMenu.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barItem_OpenMail),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItem_SelectAll, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItem_MailListViewMenu),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItem_SaveMail, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItem_SaveMailAs),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItem_ExportMail),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItem_MailReply, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItem_MailReplyAll),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItem_MailForward),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItem_PropertiesMail, true)});
            this.popupMailListMenu.Manager = this.barManager1;
            this.popupMailListMenu.Name = "popupMailListMenu";
            // 
            // backgroundWorker
            // 
            this.backgroundWorker.WorkerReportsProgress = true;
            this.backgroundWorker.WorkerSupportsCancellation = true;
            this.backgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker_DoWork);
            this.backgroundWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.backgroundWorker_ProgressChanged);
            this.backgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker_RunWorkerCompleted);
            // 
            // MainForm
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1140, 647);
            this.Controls.Add(this.messageViewer1);
            this.Controls.Add(this.dockPanel_MailList);
            this.Controls.Add(this.panelContainer1);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.IconOptions.Icon = ((System.Drawing.Icon)(resources.GetObject("MainForm.IconOptions.Icon")));
            this.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "MainForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this._MainForm_FormClosing);
            this.Load += new System.EventHandler(this._MainForm_Load);
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this._MainForm_DragDrop);
            this.DragOver += new System.Windows.Forms.DragEventHandler(this._MainForm_DragOver);
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemButtonEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemProgressBar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemZoomTrackBar1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dockManager1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection16x16)).EndInit();
            this.panelContainer1.ResumeLayout(false);
            this.dockPanel_ExplorerTree.ResumeLayout(false);
            this.controlContainer1.ResumeLayout(false);
            this.dockPanel_FavoritesTree.ResumeLayout(false);
            this.controlContainer2.ResumeLayout(false);
            this.dockPanel_MailList.ResumeLayout(false);
            this.dockPanel1_Container.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection32x32)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemMarqueeProgressBar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMailListMenu)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// The designer sets its skin to "Seven Classic". _MainForm_Load later sets the global skin
        /// to "WXI compact".
        /// </summary>
        private DevExpress.LookAndFeel.DefaultLookAndFeel defaultLookAndFeel1;
        /// <summary>
        /// Also published as GlobalBarManager in the constructor. Its layout is saved in _Close and
        /// restored in _MainForm_Load.
        /// </summary>
        private DevExpress.XtraBars.BarManager barManager1;
        private DevExpress.XtraBars.Bar barToolBar;
        private DevExpress.XtraBars.Bar barMenuBar;
        private DevExpress.XtraBars.Bar barStatusBar;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        /// <summary>
        /// Owns the three dock panels. Its VisibilityChanged event keeps the View menu check items
        /// in step.
        /// </summary>
        private DevExpress.XtraBars.Docking.DockManager dockManager1;
        private DevExpress.XtraBars.BarStaticItem barItem_ActionStatusBar;
        /// <summary>
        /// Hidden by default. SetProgressStatus swaps it with barItem_ProgressSpace.
        /// </summary>
        private DevExpress.XtraBars.BarEditItem barItem_StatusProgressBar;
        private DevExpress.XtraEditors.Repository.RepositoryItemProgressBar repositoryItemProgressBar;
        /// <summary>
        /// Fills the space left by the dock panels. ShownMail and the plain-text toggle show mails
        /// in it.
        /// </summary>
        private Zaltenor.MV.Ribbon.ucMailViewer messageViewer1;
        private DevExpress.XtraBars.BarLargeButtonItem barItem_OpenFile;
        private DevExpress.XtraBars.Docking.DockPanel dockPanel_MailList;
        private DevExpress.XtraBars.Docking.ControlContainer dockPanel1_Container;
        /// <summary>
        /// Its Headers table is the mail list that jobs, searches, drops and deletes fill or clear.
        /// </summary>
        private Zaltenor.MV.Controls.MailListControl mailListControl1;
        private DevExpress.XtraBars.BarStaticItem barItem_StatusInfoBar;
        private DevExpress.XtraBars.Docking.DockPanel dockPanel_ExplorerTree;
        private DevExpress.XtraBars.Docking.ControlContainer controlContainer1;
        private DevExpress.XtraBars.BarLargeButtonItem barLargeButtonItem1;
        private DevExpress.XtraBars.BarLargeButtonItem barLargeButtonItem2;
        private DevExpress.XtraBars.BarLargeButtonItem barItem_MailReply;
        private DevExpress.XtraBars.BarLargeButtonItem barItem_MailForward;
        private DevExpress.XtraBars.BarSubItem barItem_MenuFile;
        private DevExpress.XtraBars.BarButtonItem barItem_AppExit;
        private DevExpress.XtraBars.BarSubItem barItem_MenuView;
        private DevExpress.XtraBars.BarCheckItem barItem_ExplorerTreeVisible;
        private DevExpress.XtraBars.BarCheckItem barItem_MailListVisible;
        private DevExpress.XtraBars.BarButtonItem barItem_CustomiseBars;
        private DevExpress.XtraBars.Docking.DockPanel panelContainer1;
        private DevExpress.XtraBars.Docking.DockPanel dockPanel_FavoritesTree;
        private DevExpress.XtraBars.Docking.ControlContainer controlContainer2;
        /// <summary>
        /// Enabled by RunJobAsync and by action start events. Clicking it stops both the background
        /// job and the current action.
        /// </summary>
        private DevExpress.XtraBars.BarLargeButtonItem barItem_StopAction;
        private DevExpress.XtraBars.BarLargeButtonItem barItem_ExportMail;
        private DevExpress.XtraEditors.Repository.RepositoryItemMarqueeProgressBar repositoryItemMarqueeProgressBar;
        private DevExpress.XtraBars.BarStaticItem barItem_ProgressSpace;
        private DevExpress.XtraBars.BarSubItem barItem_MenuMail;
        private DevExpress.XtraBars.BarButtonItem barItem_OpenMail;
        private DevExpress.XtraBars.BarButtonItem barItem_SaveMail;
        private DevExpress.XtraBars.BarLargeButtonItem barItem_SaveMailAs;
        private DevExpress.XtraBars.BarButtonItem barItem_PropertiesMail;
        private DevExpress.XtraBars.BarButtonItem barItem_SelectAll;
        private DevExpress.XtraBars.BarCheckItem barItem_FavoritesTreeVisible;
        private DevExpress.XtraBars.BarSubItem barItem_MailListViewMenu;
        private DevExpress.XtraBars.BarCheckItem barItem_MailListGroupingVisible;
        private DevExpress.XtraBars.BarCheckItem barItem_MailListSearchVisible;
        /// <summary>
        /// Assigned to the mail list in Init. It reuses the Mail menu items, so their enabled state
        /// follows _UpdateBarsAfterSelection.
        /// </summary>
        private DevExpress.XtraBars.PopupMenu popupMailListMenu;
        private DevExpress.XtraBars.BarButtonItem barItem_EnumerateFolderMessages;
        /// <summary>
        /// Source of the selected folder for search, favourites and file opens. Its OpenFolder
        /// event starts folder jobs.
        /// </summary>
        private Zaltenor.MV.Controls.ExplorerTree explorerTreeControl1;
        private DevExpress.Utils.ImageCollection imageCollection16x16;
        private DevExpress.Utils.ImageCollection imageCollection32x32;
        private DevExpress.XtraBars.BarButtonItem barItem_AddFolderToFavorites;
        private Zaltenor.MV.Controls.FavoritesTree favoritesTree1;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTextEdit2;
        private DevExpress.XtraBars.BarLargeButtonItem barItem_PrintMail;
        private DevExpress.XtraBars.BarSubItem barItem_MenuHelp;
        private DevExpress.XtraBars.BarButtonItem barItem_About;
        private DevExpress.XtraBars.BarButtonItem barItem_ConnectWithUs;
        private DevExpress.XtraBars.BarButtonItem barItem_Registration;
        private DevExpress.XtraBars.BarButtonItem barItem_BuyNow;
        private DevExpress.XtraBars.BarLargeButtonItem barItem_DeleteMail;
        private DevExpress.XtraBars.BarCheckItem barItem_StartLogging;
        private DevExpress.XtraBars.BarButtonItem barItem_OpenLogFile;
        private DevExpress.XtraBars.BarButtonItem barItem_Settings;
        private DevExpress.XtraBars.BarButtonItem barItem_FileAssociation;
        private DevExpress.XtraBars.BarButtonItem barItem_CheckUpdates;
        private DevExpress.XtraBars.BarButtonItem barItem_UpdateSettings;
        private DevExpress.XtraBars.BarButtonItem barItem_PrintPreview;
        private DevExpress.XtraBars.BarCheckItem barItem_PlainTextBody;
        private DevExpress.XtraBars.BarCheckItem barItem_EnumerateFolderMessagesRecursive;
        /// <summary>
        /// Its editor, repositoryItemButtonEdit1, raises the button, value and key events that
        /// drive search.
        /// </summary>
        private DevExpress.XtraBars.BarEditItem barItem_SearchEdit;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit repositoryItemButtonEdit1;
        private DevExpress.XtraBars.BarButtonItem barItem_Help;
        private DevExpress.XtraBars.BarLargeButtonItem barItem_SearchLargeButton;
        private DevExpress.XtraBars.BarLargeButtonItem barItem_MailReplyAll;
        private DevExpress.XtraBars.BarLargeButtonItem barExportNewProfile;
        private DevExpress.XtraBars.BarLargeButtonItem barExportEditProfile;
        private DevExpress.XtraBars.BarLargeButtonItem barExportDeleteProfile;
        /// <summary>
        /// The export profile combo that LoadExport fills. _ConfigureVisibleElements always hides
        /// it.
        /// </summary>
        private DevExpress.XtraBars.BarEditItem barEditProfiles;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox repositoryItemComboBox1;
        private DevExpress.XtraBars.BarSubItem barItem_MenuExport;
        private DevExpress.XtraBars.BarLargeButtonItem barItem_AddPdf;
        private DevExpress.XtraBars.BarButtonItem barExportRestoreProfiles;
        /// <summary>
        /// Created by the designer and replaced by RunJobAsync for every job. The completion
        /// handler compares its sender against this field.
        /// </summary>
        private System.ComponentModel.BackgroundWorker backgroundWorker;
        /// <summary>
        /// Status bar zoom editor, 1 to 20, starting at 10. The constructor hands it to the
        /// ZoomManager.
        /// </summary>
        private DevExpress.XtraBars.BarEditItem beiZoom;
        private DevExpress.XtraEditors.Repository.RepositoryItemZoomTrackBar repositoryItemZoomTrackBar1;

        #endregion
    }
}

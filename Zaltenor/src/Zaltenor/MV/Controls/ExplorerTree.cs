/*
 * Wraps an ExplorerTreeControl and turns what happens in it into OpenFolder events that carry a
 * folder path and a recursive flag. Selection changes, the enumerate and refresh buttons, the
 * recursive toggle, ReloadItems and Navigate all end in DeployFolder. DeployFolder raises the
 * event only for a browsable folder whose file, or container file, can be found on disk.
 * SavePosition writes the selected folder to AppContext.Settings, and RestorePosition reads it
 * back when the control loads. When settings allow PST files to open in the tree, nodes for their
 * folders are added as tree nodes are prepared.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.StyleFormatConditions;
using DevExpress.XtraBars;

using Zaltenor.Toys;
using Zaltenor.Forms.Controls;
using Zaltenor.MV.Ribbon;
using Zaltenor.MV.Ribbon.Controls;
using Zaltenor.Mail;
using Zaltenor.Forms;

namespace Zaltenor.MV.Controls
{
    internal class ExplorerTree : BaseControl
    {
		#region properties
		/// <summary>
		/// Open Folder Event
		/// </summary>
        public event EventHandler<ExplorerTreeOpenArgs> OpenFolder = null;

        /// <summary>
        /// ShowDefaultItemInFolder
        /// </summary>
        public bool ShowDefaultItemInFolder
        {
            get
            {
                if (!DesignMode)
                    return explorerTreeControl1.ShowDefaultItemInFolder;
                else return false;
            }

            set
            {
                explorerTreeControl1.ShowDefaultItemInFolder = value;
            }
        }
		/// <summary>
		/// Selected folder path
		/// </summary>
		public string SelectedFolder
        {
            get
            {
                // In design mode an empty string is returned and the inner control is not queried.
                if (!DesignMode)
                    return explorerTreeControl1.SelectedFolder;
                else
                    return "";
            }

            set
            {
                this.explorerTreeControl1.SelectedFolder = value;
            }
        }

        /// <summary>
        /// Data Source has changed
        /// </summary>
        public event DataSourceChangedEventHandler DataSourceChanged = null;

        /// <summary>
        /// Menu factory to get menu item from
        /// </summary>
        public event MouseEventHandler ShowMenu = null;
		#endregion

		private readonly Timer _explore_timer = new Timer();

		/// <summary>
		/// Constructor
		/// </summary>
		public ExplorerTree()
        {
            InitializeComponent();
            // Settings reach the inner control before it loads: whether PST files open inside the
            // tree, and the startup path in TreeModeSinglePST. CommandLineProcessor sets that path
            // when the program starts with a single PST or OST file and clears it otherwise.
            if (!DesignMode)
            {
                this.explorerTreeControl1.OpenPSTWithExplorerTree = AppContext.Settings.OpenPSTWithExplorerTree;
                this.explorerTreeControl1.setStartupPath(AppContext.Settings.TreeModeSinglePST);
            }

            // The favorites button belongs to the inner control; keeping a reference lets Load
            // place and disable it and lets PathSelected enable it.
            this._barItem_AddToFav = explorerTreeControl1.FavoritesBarItem;
        }
           
		/// <summary>
		/// User re-enumerates items
		/// </summary>
		public void ReloadItems()
        {
            // The focused tree is re-read first, so the OpenFolder event raised next reflects the
            // refreshed selection and the current state of the recursive button.
            explorerTreeControl1.FolderTree.RefreshFocusedTree();
      
            // Initiate Folder selection event
            DeployFolder(explorerTreeControl1.RecursiveBarItem.Checked);
        }

        /// <summary>
        /// Select specified folder
        /// </summary>
        /// <param name="path"></param>
        public void Navigate(string path)
        {
            // The path is selected in the inner control first because DeployFolder reads the
            // selected tree item, not this argument.
            this.SelectedFolder = path;
            DeployFolder(explorerTreeControl1.RecursiveBarItem.Checked);
        }

		/// <summary>
		/// Write to settings current position
		/// </summary>
		public void SavePosition()
		{
			AppContext.Settings.ExplorerStartFolder = this.SelectedFolder;
		}

		/// <summary>
		/// Restore position from settins 
		/// </summary>
		public void RestorePosition()
		{
			// The saved value may be a mail container path. Parse returns null for a plain path,
			// which is then used as stored; otherwise only the container's file path is selected.
			// With nothing saved, DeployFolder(false) opens the current selection non-recursively.
			// A path that cannot be selected is traced, not thrown.
			MailContainerPath cp = MailContainerPath.Parse(AppContext.Settings.ExplorerStartFolder);
            string path = cp == null ? AppContext.Settings.ExplorerStartFolder : cp.FilePath;

            if (string.IsNullOrEmpty(path))
			{
				DeployFolder(false);
			}
			else
			{
				try
				{
					this.SelectedFolder = path;
				}
				catch( Exception ex )
				{
					Tracer.TraceException( ex , true, ErrorLevel.Error );
				}
			}
		}

		protected override void _UpdateLocalization()
        {
        }

		/// <summary>
		/// Initiate opening folder
		/// </summary>
		/// <param name="recursive">Read subfolders too</param>
		private void DeployFolder(bool recursive)
        {
            // With no subscriber nothing is checked or raised. Otherwise the event fires only for
            // a selected item that is a browsable folder with a non-empty path.
            if (OpenFolder != null)
            {
				IFolderTreeNodeItem folderItem = explorerTreeControl1.FolderTree.SelectedItem;
				if (folderItem != null)
				{
					string path = folderItem.Path;
					if (!string.IsNullOrEmpty(path) && folderItem.IsFolder && folderItem.IsBrowsable)
					{
						// File.GetAttributes throws when the path does not exist, so this probes
						// the plain path or, for a container path, the container file. On failure
						// the exception is traced and no event is raised.
						try
						{
							MailContainerPath cp;
							if (MailContainerPath.TryParse(path, out cp))
								File.GetAttributes(cp.FilePath);
							else
								File.GetAttributes(path);
						}
						catch (Exception ex)
						{
							Tracer.TraceException(ex, "Exception in ExplorerTree.DeployFolder", true, ErrorLevel.Error);
							return;
						}
						OpenFolder(this, new ExplorerTreeOpenArgs(path, recursive));
					}
				}
			}
        }
        #region Designer generated Code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                    components.Dispose();
            }
            base.Dispose( disposing );
        }

		private Zaltenor.Forms.ExplorerTreeControl explorerTreeControl1;

		public DevExpress.XtraBars.BarItem _barItem_AddToFav;

		private System.ComponentModel.IContainer components;

        private static readonly char[] _folderSeps = new char[] { '\\' };

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
			this.explorerTreeControl1 = new Zaltenor.Forms.ExplorerTreeControl();
			this.SuspendLayout();
			// 
			// explorerTreeControl
			// 
			this.explorerTreeControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.explorerTreeControl1.Location = new System.Drawing.Point(0, 0);
			this.explorerTreeControl1.MenuEnabled = true;
			this.explorerTreeControl1.Name = "explorerTreeControl1";
			this.explorerTreeControl1.SelectedFolder = null;
			this.explorerTreeControl1.SelectTimeout = 100;
			this.explorerTreeControl1.Size = new System.Drawing.Size(364, 589);
			this.explorerTreeControl1.TabIndex = 0;
			this.explorerTreeControl1.ToolBarEnabled = true;
			this.explorerTreeControl1.AllowDrop = true;
			this.explorerTreeControl1.SelectedRootAtStart = false;
			this.explorerTreeControl1.PathSelected += new System.EventHandler<Zaltenor.Forms.PathSelectArgs>(this.explorerTreeControl1_PathSelected);
			this.explorerTreeControl1.FolderTree.PrepareUnboundNodes += new System.EventHandler<PrepareExtraNodesArgs>(this.FolderTree_PrepareExtraNodes);
			this.AllowDrop = true;
			// 
			// ExplorerTree
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.explorerTreeControl1);
			this.Name = "ExplorerTreeControl";
			this.Size = new System.Drawing.Size(364, 589);
			this.Load += new System.EventHandler(this.ExplorerTreeControl_Load);
			this.ResumeLayout(false);
		}
        #endregion

		/// <summary>
		/// Exact type checks choose how a node is expanded. A PstFileItem gets its PST folders and
		/// a PstFolderItem its subfolders. Any other item, including subclasses of those two, is
		/// passed by path to AddPSTFileToTree. Nothing is added while OpenPSTWithExplorerTree is
		/// off.
		/// </summary>
		private void FolderTree_PrepareExtraNodes(object sender, PrepareExtraNodesArgs e)
		{
			if (!AppContext.Settings.OpenPSTWithExplorerTree)
				return;
			IFolderTreeNodeItem fti = TreeControl.GetNodeItem(e.Node) as IFolderTreeNodeItem;
			var tree = explorerTreeControl1.FolderTree.Tree;
			if (fti.GetType() == typeof(Zaltenor.Forms.PstFileItem))
				explorerTreeControl1.FolderTree.AddPSTFoldersToTree(e.Node, fti as Zaltenor.Forms.PstFileItem, tree);
			else if (fti.GetType() == typeof(Zaltenor.Forms.Controls.PstFolderItem))
				explorerTreeControl1.FolderTree.AddPSTSubfoldersToTree(e.Node, fti as Zaltenor.Forms.Controls.PstFolderItem, tree);
			else
				explorerTreeControl1.FolderTree.AddPSTFileToTree(e.Node, fti.Path, tree);
		}

		/// <summary>
		/// The enumerate and refresh buttons share one handler. The recursive button's state is
		/// restored from settings before its click handler is attached, and the favorites button
		/// stays disabled until a path is selected. RestorePosition comes last, after the buttons
		/// are wired. Any exception in this setup is caught and dropped.
		/// </summary>
		private void ExplorerTreeControl_Load(object sender, System.EventArgs e)
        {
            if (!DesignMode)
            {
                try
                { 
                    explorerTreeControl1.EnumerateBarItem.ItemClick += Item_Enumerate_ItemClick;
                    explorerTreeControl1.barItem_RefreshTree.ItemClick += Item_Enumerate_ItemClick;

                    explorerTreeControl1.RecursiveBarItem.Checked = AppContext.Settings.RecursiveFolderReading;
                    explorerTreeControl1.RecursiveBarItem.ItemClick += Item_EnumerateRec_ItemClick;
                    explorerTreeControl1.AddBarItem(this.explorerTreeControl1.RecursiveBarItem, 1, -1);

                    explorerTreeControl1.AddBarItem(this._barItem_AddToFav, -1, 3);
                    _barItem_AddToFav.Enabled = false;

                    RestorePosition();
                }
                catch
                {
                }
            }
        }

        private void Item_Enumerate_ItemClick( object sender, ItemClickEventArgs e )
        {
            DeployFolder(explorerTreeControl1.RecursiveBarItem.Checked);
        }

        private void Item_EnumerateRec_ItemClick( object sender, ItemClickEventArgs e )
        {
            // The recursive choice is saved to settings before the folder is reopened with it.
            AppContext.Settings.RecursiveFolderReading = explorerTreeControl1.RecursiveBarItem.Checked;
            DeployFolder(explorerTreeControl1.RecursiveBarItem.Checked);		
        }

        private void explorerTreeControl1_PathSelected(object sender, PathSelectArgs e)
        {
            if(this._barItem_AddToFav != null)
            {
                // Adding to favorites is allowed only while the selected path is non-empty.
                this._barItem_AddToFav.Enabled = !string.IsNullOrEmpty(e.Path);
            }
            DeployFolder(explorerTreeControl1.RecursiveBarItem.Checked);
        }
    }

	internal class TreeOpenArgs : System.EventArgs
	{
        /// <summary>
        /// Set only by the derived constructor; there is no setter.
        /// </summary>
        protected bool _recursive;
        public bool Recursive { get { return this._recursive; } }
	}

    /// <summary>
    /// Event args class for ExplorerTree event
    /// </summary>
	internal class ExplorerTreeOpenArgs : TreeOpenArgs
	{
		public string Folder { get { return this._folder; } }

		public ExplorerTreeOpenArgs( string folder, bool recursive )
		{
			this._folder = folder;
			base._recursive = recursive;
		}

        private readonly string _folder;
	}
}

using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using Zaltenor.Forms.Controls;

namespace Zaltenor.Forms
{
	/// <summary>
	/// The explorer: a FolderTree with a tool bar and a context menu. A change of the focused node
	/// is reported by PathSelected once the focus has rested SelectTimeout milliseconds.
	/// </summary>
	public class ExplorerTreeControl : BaseControl
	{
		readonly IContainer components = new Container();
		readonly FolderTree _folderTree = new FolderTree();
		readonly BarManager _barManager;
		readonly Bar _toolBar = new Bar();
		readonly BarDockControl _barDockControlTop = new BarDockControl();
		readonly PopupMenu _popupMenu;
		readonly Timer _selectTimer = new Timer();
		readonly BarButtonItem _enumerateBarItem = new BarButtonItem();
		readonly BarCheckItem _recursiveBarItem = new BarCheckItem();
		readonly BarButtonItem _favoritesBarItem = new BarButtonItem();
		bool _toolBarEnabled = true;

		/// <summary>Reads the selected folder's tree again.</summary>
		public BarButtonItem barItem_RefreshTree = new BarButtonItem();

		public ExplorerTreeControl()
		{
			_barManager = new BarManager(components);
			_popupMenu = new PopupMenu(components);
			((ISupportInitialize)_barManager).BeginInit();
			SuspendLayout();

			_folderTree.Dock = DockStyle.Fill;
			_folderTree.Tree.TreeList.FocusedNodeChanged += _TreeList_FocusedNodeChanged;
			_folderTree.Tree.ShowPopupMenu += _Tree_ShowPopupMenu;
			_folderTree.Tree.PostBrowsable = true;
			_folderTree.Tree.ItemBrowsed += (s, e) => _RaisePathSelected();

			_enumerateBarItem.Glyph = ExtractIcons.GetShellIcon(ShellIconIndex.MailFile);
			_recursiveBarItem.Glyph = ExtractIcons.GetShellIcon(ShellIconIndex.FolderOpen);
			barItem_RefreshTree.ItemClick += (s, e) => _folderTree.RefreshFocusedTree();
			_favoritesBarItem.Glyph = ExtractIcons.GetShellIcon(ShellIconIndex.StarredFolder);
			_favoritesBarItem.Caption = Localizer.Tree_AddToFavorites;
			_barManager.Items.AddRange(new BarItem[] { _enumerateBarItem, _recursiveBarItem, barItem_RefreshTree, _favoritesBarItem });

			_toolBar.BarName = "Explorer";
			_toolBar.DockStyle = BarDockStyle.Top;
			_toolBar.LinksPersistInfo.AddRange(new LinkPersistInfo[] { new LinkPersistInfo(_enumerateBarItem), new LinkPersistInfo(barItem_RefreshTree) });
			_barManager.Bars.Add(_toolBar);
			_barDockControlTop.Dock = DockStyle.Top;
			_barManager.DockControls.Add(_barDockControlTop);
			_barManager.Form = this;
			_popupMenu.Manager = _barManager;
			_popupMenu.LinksPersistInfo.AddRange(new LinkPersistInfo[] { new LinkPersistInfo(_enumerateBarItem), new LinkPersistInfo(barItem_RefreshTree) });

			_selectTimer.Tick += (s, e) => _RaisePathSelected();

			Controls.Add(_folderTree);
			Controls.Add(_barDockControlTop);
			((ISupportInitialize)_barManager).EndInit();
			ResumeLayout(false);

			_folderTree.OpenPSTWithExplorerTree = true;
			_folderTree.FillRoots(null);
			_UpdateLocalization();
		}

		/// <summary>The focused item's path, after the focus rested SelectTimeout ms.</summary>
		public event EventHandler<PathSelectArgs> PathSelected;

		public FolderTree FolderTree
		{
			get { return _folderTree; }
		}

		/// <summary>Lists the selected folder's mails.</summary>
		public BarItem EnumerateBarItem
		{
			get { return _enumerateBarItem; }
		}

		/// <summary>Mails are listed from the subfolders too.</summary>
		public BarCheckItem RecursiveBarItem
		{
			get { return _recursiveBarItem; }
		}

		/// <summary>Adds the selected folder to the favourites (the owner handles its click).</summary>
		public BarItem FavoritesBarItem
		{
			get { return _favoritesBarItem; }
		}

		/// <summary>Mail containers show their folders as nodes.</summary>
		public bool OpenPSTWithExplorerTree
		{
			get { return _folderTree.OpenPSTWithExplorerTree; }
			set { _folderTree.OpenPSTWithExplorerTree = value; }
		}

		/// <summary>Setting a file that has no node of its own selects its folder.</summary>
		public bool ShowDefaultItemInFolder { get; set; }

		/// <summary>A right click opens the context menu.</summary>
		public bool MenuEnabled { get; set; } = true;

		public bool ToolBarEnabled
		{
			get { return _toolBarEnabled; }
			set { _toolBar.Visible = _toolBarEnabled = value; }
		}

		/// <summary>Milliseconds the focus must rest on a node before PathSelected.</summary>
		public int SelectTimeout { get; set; } = 100;

		/// <summary>The first root is selected when the control loads.</summary>
		public bool SelectedRootAtStart { get; set; }

		/// <summary>The selected item's path (null when none); setting it selects that node and raises PathSelected.</summary>
		public string SelectedFolder
		{
			get
			{
				IFolderTreeNodeItem item = _folderTree.SelectedItem;
				return item == null ? null : item.Path;
			}
			set
			{
				if (string.IsNullOrEmpty(value))
					return;
				bool exact;
				TreeListNode node = _folderTree.FindNode(value, out exact);
				if (node == null || (!exact && !(ShowDefaultItemInFolder && File.Exists(value) && _IsItemPath(node, Path.GetDirectoryName(value)))))
					return;
				TreeList tree = _folderTree.Tree.TreeList;
				if (tree.FocusedNode == node)
					_RestartSelectTimer();
				else
					tree.FocusedNode = node;
				node.EnsureVisible();
			}
		}

		/// <summary>
		/// With a mail container's path, the tree holds only that container (single-archive mode);
		/// an empty path keeps the home folder and drives.
		/// </summary>
		public void setStartupPath(string path)
		{
			_folderTree.FillRoots(path);
		}

		/// <summary>Puts item on the tool bar at barIndex and in the context menu at menuIndex (-1: not there).</summary>
		public void AddBarItem(BarItem item, int barIndex, int menuIndex)
		{
			if (!_barManager.Items.Contains(item))
				_barManager.Items.Add(item);
			if (barIndex >= 0)
				_toolBar.InsertItem(barIndex, item);
			if (menuIndex >= 0)
				_popupMenu.LinksPersistInfo.Insert(Math.Min(menuIndex, _popupMenu.LinksPersistInfo.Count), new LinkPersistInfo(item));
		}

		protected override void _UpdateLocalization()
		{
			_enumerateBarItem.Caption = Localizer.Tree_Enumerate;
			_recursiveBarItem.Caption = Localizer.Tree_Recursive;
			barItem_RefreshTree.Caption = Localizer.Tree_Refresh;
			string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
			foreach (TreeListNode node in _folderTree.Tree.TreeList.Nodes)
			{
				FolderItem item = TreeControl.GetNodeItem(node) as FolderItem;
				if (item != null && item.Path == "/")
					node.Text = Localizer.Tree_FileSystem;
				else if (item != null && item.Path == home)
					node.Text = Localizer.Tree_Home;
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			if (DesignMode)
				return;
			TreeListNodes roots = _folderTree.Tree.TreeList.Nodes;
			if (roots.Count > 0)
			{
				roots[0].Expanded = true;
				if (SelectedRootAtStart && _folderTree.Tree.TreeList.FocusedNode == null)
					_folderTree.Tree.TreeList.FocusedNode = roots[0];
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				_selectTimer.Dispose();
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		static bool _IsItemPath(TreeListNode node, string path)
		{
			IFolderTreeNodeItem item = TreeControl.GetNodeItem(node);
			return item != null && string.Equals(item.Path.TrimEnd(Path.DirectorySeparatorChar), path.TrimEnd(Path.DirectorySeparatorChar));
		}

		void _RestartSelectTimer()
		{
			_selectTimer.Stop();
			_selectTimer.Interval = Math.Max(1, SelectTimeout);
			_selectTimer.Start();
		}

		void _RaisePathSelected()
		{
			_selectTimer.Stop();
			PathSelected?.Invoke(this, new PathSelectArgs(SelectedFolder));
		}

		void _TreeList_FocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
		{
			_RestartSelectTimer();
		}

		void _Tree_ShowPopupMenu(object sender, TreePopupMenuEventArgs e)
		{
			if (MenuEnabled && e.Node != null)
				_popupMenu.ShowPopup(_folderTree.Tree.PointToScreen(e.Point));
		}
	}
}

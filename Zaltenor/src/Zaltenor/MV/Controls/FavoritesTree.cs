/*
 * Shows a favorites tree stored as a folder on disk. Its subfolders are real directories and its
 * entries are shortcut files that point at folders, mail files or mail containers. Every edit
 * (adding a path, dropping, moving, renaming, deleting, creating a folder) changes the files and
 * directories first; the tree is then reloaded, and the PrepareNodeTree handler rebuilds the nodes
 * by listing the disk again. Browsing turns the chosen node into folder or mail-container paths
 * and raises OpenFolders with them. The handlers share `_root`, and `UpdateContent`, which stops
 * focus changes from starting a browse while `AddPath` is running. A drag that starts here carries
 * both the node list and mail links, so it works inside the tree and can also be dropped
 * elsewhere.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils.UI;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;

using ShellDll;

using Zaltenor.LP;
using Zaltenor.MV.Actions;
using Zaltenor.MV.Mail;
using Zaltenor.Forms;
using Zaltenor.Forms.Controls;
using Zaltenor.Mail;
using Zaltenor.Toys;

namespace Zaltenor.MV.Controls
{
    internal class FavoritesTree : TreeWithImages
    {
        /// <summary>
        /// Node for the favorites folder itself. It is created lazily, either on Load or in
        /// AddPath, and several handlers compare nodes against it to protect it from removal and
        /// renaming.
        /// </summary>
        private TreeListNode _root;
        private System.ComponentModel.IContainer components;
        private DevExpress.XtraBars.BarManager barManager1;
        private DevExpress.XtraBars.Bar bar1;
        private DevExpress.XtraBars.Bar bar2;
        private DevExpress.XtraBars.Bar bar3;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.BarButtonItem barItem_NewFolder;
        private DevExpress.XtraBars.BarButtonItem barItem_RenameItem;
        private DevExpress.XtraBars.BarButtonItem barItem_RemoveItems;
        private DevExpress.XtraBars.PopupMenu popupMenu1;
        private DevExpress.XtraBars.BarButtonItem barItem_Browse;
        private DevExpress.XtraBars.BarButtonItem barItem_BrowseFavRecursively;
        /// <summary>
        /// Raised by _OnBrowse with the resolved folder or container paths. It is skipped entirely
        /// when no handler is attached.
        /// </summary>
        public event EventHandler<FavoritesTreeOpenArgs> OpenFolders;
        /// <summary>
        /// Shell browser passed to every ShellItem built in AddSubdirsToFavorites, so that
        /// shortcut-target folders can be expanded like shell folders.
        /// </summary>
        private ShellBrowser _browser = new ShellBrowser();

        /// <summary>
        /// While false, _TreeList_FocusedNodeChanged does not browse. AddPath clears it for its
        /// whole run and restores it in finally, so a reload that moves focus does not trigger a
        /// recursive browse.
        /// </summary>
        private bool UpdateContent { get; set; } = true;

        /// <summary>
        /// Outside design mode, makes sure the favorites folder exists, registers the
        /// starred-folder icon and wires drag-and-drop, editing, deleting, browsing, popup and
        /// focus handlers on the inner tree control. In the designer none of this runs, so nothing
        /// touches the disk.
        /// </summary>
        public FavoritesTree()
        {
            InitializeComponent();
            if (!DesignMode)
            {
                if (!Directory.Exists(_favFolder))
                    Directory.CreateDirectory(_favFolder);
                treeControl1.AddIcon(ExtractIcons.GetShellIcon(ShellIconIndex.StarredFolder));
                // Selected nodes use the same image list as unselected ones, and that list is also
                // kept in _images.
                treeControl1.TreeList.SelectImageList = _images = treeControl1.ImageList;

                treeControl1.TreeList.AllowDrop = true;
                treeControl1.PrepareNodeTree += _TreeControl_PrepareNodeTree;
                treeControl1.TreeList.DragOver += _TreeList_DragOver;
                treeControl1.TreeList.DragDrop += _TreeList_DragDrop;
                treeControl1.StartDragging += _TreeControl_StartDragging;
                treeControl1.EndEditing += _TreeControl_EndEditing;
                treeControl1.ItemDelete += _TreeControl_ItemDelete;
                treeControl1.ItemBrowsed += _TreeControl_ItemBrowsed;
                treeControl1.ShowPopupMenu += _TreeControl_ShowPopupMenu;
                treeControl1.TreeList.FocusedNodeChanged += _TreeList_FocusedNodeChanged;
            }
        }

        public static string FavoritesFolder
        {
            get { return _favFolder; }
        }

        /// <summary>
        /// Resolves the first selected node, or the focused one, to the target of its shortcut
        /// file. If there is no selection, the item is not a FavoriteItem, or opening the shortcut
        /// throws, the result stays an empty string.
        /// </summary>
        public string SelectedFolder
        {
            get
            {
                string path = string.Empty;
                TreeListNode[] selection = treeControl1.CollectSelectionWithFocused();
                if (selection.Length > 0)
                {
                    FavoriteItem item = TreeControl.GetNodeItem(selection[0]) as FavoriteItem;
                    if (item != null)
                    {
                        try
                        {
                            string pth = item.Path;
                            if (!Folders.IsThisDirectory(pth))
                            {
                                ShortcutFile sc = ShortcutFile.Open(pth);
                                path = sc.TargetPath;
                            }
                        }
                        catch { }
                    }
                }
                return path;
            }
        }

        /// <summary>
        /// Adds a shortcut for a path under the focused node when that node is a favorite folder,
        /// and under the root otherwise. It then reloads that subtree. Errors are logged and not
        /// rethrown.
        /// </summary>
        public void AddPath(string path)
        {
            using (Log log = new Log("FavoritesTree.AddPath"))
            {
                try
                {
                    UpdateContent = false;
                    // A mail container path (a file plus a folder inside it) is reduced to its
                    // file, so the favorite points at the whole container.
                    if (MailContainerPath.TryParse(path, out MailContainerPath containerPath))
                    {
                        path = containerPath.FilePath;
                    }
                    TreeListNode node = treeControl1.TreeList.FocusedNode;
                    if (node == null)
                    {
                        // With no focused node and no root yet, the root is created on the spot,
                        // with "\\" as its display name and the favorites folder as its path.
                        if (_root == null)
                            _root = treeControl1.AppendTreeNode(null, new FavoriteItem("\\", FavoritesFolder, true));
                        node = _root;

                    }
                    else
                    {
                        FavoriteItem item = TreeControl.GetNodeItem(node) as FavoriteItem;
                        // Shortcuts cannot hold children, so a focused shortcut, or a node without
                        // a FavoriteItem, sends the new entry to the root instead.
                        if (item == null || !item.IsFolder)
                            node = _root;
                    }

                    _AddPath(node, path);
                    treeControl1.ReloadTree(node);
                }
                catch (Exception exc)
                {
                    log.Error("Error " + exc.Message + " for path " + path);
                }
                finally
                {
                    UpdateContent = true;
                }
            }
        }

        protected override void _UpdateLocalization()
        {
            barItem_Browse.Caption = Localizer.Form_Favorites_MenuBrowse;
            barItem_BrowseFavRecursively.Caption = Localizer.Form_Favorites_MenuBrowseRec;
            barItem_NewFolder.Caption = Localizer.Form_Favorites_MenuCreateFolder;
            barItem_RenameItem.Caption = Localizer.Form_Favorites_MenuEditName;
            barItem_RemoveItems.Caption = Localizer.Form_Favorites_MenuDeleteItem;
        }

        /// <summary>
        /// Gives a node the shell's associated icons for its path. The two calls differ only in
        /// their last flag, one for the normal icon and one for the selected icon.
        /// </summary>
        void _AssignNodeIcon(TreeListNode node)
        {
            FavoriteItem item = TreeControl.GetNodeItem(node) as FavoriteItem;
            if (item == null)
                return;
            treeControl1.AssignNodeIcons(node,
                ExtractIcons.GetAssociated(item.Path, false, false),
                ExtractIcons.GetAssociated(item.Path, false, true));
        }

        /// <summary>
        /// Picks the folder node a drop at `pos` would land in. Empty space counts as the root; a
        /// shortcut node under the cursor returns null, which makes _DropEffect refuse the drop.
        /// </summary>
        TreeListNode _DropNode(Point pos)
        {
            TreeListNode node = null;

            node = treeControl1.GetNodeByPoint(pos);
            if (node == null)
                node = _root;

            if (!TreeControl.GetNodeItem(node).IsFolder)
                node = null;

            return node;
        }

        /// <summary>
        /// Adds mail containers reached through shortcuts. Each `.lnk` file directly in `itemPath`
        /// whose target is a mail container becomes a FavoritePSTItem that remembers both the
        /// target and the shortcut's own path; the base class results follow. _RemoveNode uses the
        /// stored shortcut path, so deleting such a node removes only the shortcut.
        /// </summary>
        protected override List<PstFileItem> GetContainerFiles(string itemPath)
        {
            List<PstFileItem> files = new List<PstFileItem>();
            string[] favs = Directory.GetFiles(itemPath, "*" + _lnkExtension);
            foreach (string sc in favs)
            {
                ShortcutFile file = ShortcutFile.Open(sc);
                if (Zaltenor.Mail.Helper.IsMailContainer(file.TargetPath))
                {
                    files.Add(new FavoritePSTItem(file.TargetPath, sc));
                }
            }
            files.AddRange(base.GetContainerFiles(itemPath));
            return files;
        }

        /// <summary>
        /// The checks run in order, so the first matching format decides the effect. Drags started
        /// in this tree carry both the internal node format and the mail-link format; because the
        /// internal format is tested first they become a Move, while drags from elsewhere carrying
        /// links or files become a Link.
        /// </summary>
        DragDropEffects _DropEffect(IDataObject data, DragDropEffects allow, Point pos)
        {
            DataObject dataObj = data as DataObject;

            DragDropEffects res = DragDropEffects.None;
            TreeListNode node = _DropNode(pos);
            if (node != null)
            {
                if (dataObj.GetDataPresent(_dropFormat))
                    res = DragDropEffects.Move;
                else if (dataObj.GetDataPresent(DragAndDrop.LinkDropFormat))
                    res = DragDropEffects.Link;
                else if (dataObj.ContainsFileDropList())
                    res = DragDropEffects.Link;
            }
            return res;
        }

        /// <summary>
        /// Applies a drop to folder node `node` using the same format order as _DropEffect. Updates
        /// are batched between BeginUpdate and EndUpdate.
        /// </summary>
        void _DropTo(TreeListNode node, IDataObject data)
        {
            DataObject dataObj = data as DataObject;

            treeControl1.TreeList.BeginUpdate();
            if (dataObj.GetDataPresent(_dropFormat))
            {
                List<TreeListNode> nodes = dataObj.GetData(_dropFormat) as List<TreeListNode>;
                foreach (TreeListNode nd in nodes)
                    _MoveNode(nd, node);
                // A move changes both the source and the target folders, so the whole tree is
                // reloaded from the root rather than only from `node`.
                treeControl1.ReloadTree(_root, false);
            }
            else if (dataObj.GetDataPresent(DragAndDrop.LinkDropFormat))
            {
                MailLink[] links = DragAndDrop.ParseLinks(data, AppContext.Settings.DateFormat);
                foreach (MailLink lnk in links)
                    _AddLink(node, lnk);
                treeControl1.ReloadTree(node, false);
            }
            else if (dataObj.ContainsFileDropList())
            {
                System.Collections.Specialized.StringCollection sc = dataObj.GetFileDropList();
                foreach (string pth in sc)
                    _AddPath(node, pth);
                treeControl1.ReloadTree(node, false);
            }
            treeControl1.TreeList.EndUpdate();
            treeControl1.TreeList.Invalidate();
        }

        /// <summary>
        /// Turns a dropped mail link into a shortcut. PST and EDB links store only the source file.
        /// MSG links also store the entry id in the shortcut arguments, and _GetLinks reads it back
        /// as MailLink(TargetPath, Arguments). Links in any other format, and null links, add
        /// nothing.
        /// </summary>
        void _AddLink(TreeListNode node, MailLink link)
        {
            ShortcutInfo sc = null;

            if (link != null)
            {
                switch (link.SourceFormat)
                {
                    case MailFileFormat.PST:
                    case MailFileFormat.EDB:
                        sc = new ShortcutInfo();
                        sc.TargetPath = link.SourcePath;
                        break;
                    case MailFileFormat.MSG:
                        sc = new ShortcutInfo();
                        sc.TargetPath = link.SourcePath;
                        sc.Arguments = link.EntryId;
                        break;
                }
            }

            if (sc != null) _AddShortcut(node, sc);
        }

        /// <summary>
        /// Creates a shortcut for a mail file or a directory. Any other existing path returns
        /// without writing anything, and exceptions, including a missing path in
        /// File.GetAttributes, are traced rather than thrown.
        /// </summary>
        void _AddPath(TreeListNode node, string path)
        {
            Tracer.TraceDebug(path);
            try
            {
                string name = Path.GetFileNameWithoutExtension(path);
                string targetPath = path;
                string workDir = Path.GetDirectoryName(path);
                if (!Zaltenor.Mail.Helper.IsMailFile(path))
                {
                    FileAttributes fa = File.GetAttributes(path);
                    if ((fa & FileAttributes.Directory) == 0)
                        return;

                    // Directory shortcuts get an empty working directory; mail files keep their
                    // containing folder as the working directory.
                    workDir = "";
                    DirectoryInfo di = new DirectoryInfo(path);
                    // A drive root has no parent, so it is named from its volume label. For
                    // example, "D:\" labelled Data becomes "Data (D)", and an unlabelled drive
                    // becomes "(D)".
                    if (di.Parent == null)
                    {
                        DriveInfo dDrive = new DriveInfo(path);
                        name = dDrive.VolumeLabel;
                        if (!string.IsNullOrEmpty(name))
                            name = name + " (" + path[0] + ")";
                        else
                            name = "(" + path[0] + ")";
                    }
                }

                ShortcutInfo sc;
                sc = new ShortcutInfo();
                sc.TargetPath = targetPath;
                sc.WorkingDirectory = workDir;
                _AddShortcut(node, sc, name);
            }
            catch (Exception exc)
            {
                Tracer.TraceException(exc, "_AddPath. path=" + path, true, ErrorLevel.Error);
            }
        }


        /// <summary>
        /// Names the shortcut after the target's file name without its extension, so
        /// "C:\mail\box.pst" gives "box".
        /// </summary>
        void _AddShortcut(TreeListNode node, ShortcutInfo sc)
        {
            string name = Path.GetFileNameWithoutExtension(sc.TargetPath);
            _AddShortcut(node, sc, name);
        }

        /// <summary>
        /// Writes a shortcut file for `sc` into the folder behind `node`. Non-folder nodes are
        /// ignored, and failures, including an over-long path from _MakeShortcutPath, are traced.
        /// </summary>
        void _AddShortcut(TreeListNode node, ShortcutInfo sc, string name)
        {
            string path = "";

            try
            {
                FavoriteItem item = TreeControl.GetNodeItem(node) as FavoriteItem;
                if (!item.IsFolder)
                    return;

                path = _MakeShortcutPath(item.Path, name);

                // Returns without writing when a child of the first top-level node already has
                // exactly this shortcut path.
                TreeListNode nd = treeControl1.TreeList.Nodes[0].Nodes.Where(x => (x.Tag as FavoriteItem)?.Path == path).FirstOrDefault();
                if (nd != null)
                    return;

                ShortcutFile file = ShortcutFile.Create(path);
                sc.CopyTo(file);
                file.Save();
            }
            catch (Exception exc)
            {
                Tracer.TraceException(exc, "_AddShortcut. path=" + path, true, ErrorLevel.Error);
            }
        }

        /// <summary>
        /// Creates a subfolder under a folder node, adding a counter until the name is free. For
        /// example, with "New Folder" and "New Folder1" already present it creates "New Folder2". A
        /// failure is traced, and the node is reloaded either way.
        /// </summary>
        void _AddFolder(TreeListNode node, string name)
        {
            FavoriteItem item = TreeControl.GetNodeItem(node) as FavoriteItem;
            if (!item.IsFolder)
                return;

            int i = 0;
            string path = Path.Combine(item.Path, name);
            while (Directory.Exists(path))
                path = Path.Combine(item.Path, name + (++i).ToString());

            try
            {
                Directory.CreateDirectory(path);
            }
            catch (Exception exc)
            {
                Tracer.TraceException(exc, true, ErrorLevel.Error);
            }

            treeControl1.ReloadTree(node);
        }

        /// <summary>
        /// Builds `folder\name` plus the shortcut extension. Above 254 characters the name is cut
        /// to its first six characters, so that different long names can collide;
        /// GetUniquePathWithIndex then makes the path unique. An ErrorException is thrown if even
        /// the short name does not fit.
        /// </summary>
        string _MakeShortcutPath(string folder, string name)
        {
            string str = Path.Combine(folder, name + _lnkExtension);
            if (str.Length > 254)
            {
                name = name.Substring(0, 6);
                // Uses raw lengths, so a 240-character folder and a 6-character name leave room
                // for an extension of at most 8 characters.
                if (folder.Length + name.Length + _lnkExtension.Length > 254)
                    throw new ErrorException("Folder name is too long: " + folder);
                str = Path.Combine(folder, name + _lnkExtension);
                str = Folders.GetUniquePathWithIndex(str);
            }
            return str;
        }

        /// <summary>
        /// Moves the file or directory first and the tree node second. If the tree refuses the node
        /// move, the file is moved back to the previous parent's folder so that disk and tree stay
        /// in step.
        /// </summary>
        void _MoveNode(TreeListNode node, TreeListNode to)
        {
            TreeListNode prev = node.ParentNode;
            FavoriteItem item = TreeControl.GetNodeItem(node) as FavoriteItem;
            FavoriteItem toItem = TreeControl.GetNodeItem(to) as FavoriteItem;
            if (!toItem.IsFolder)
                return;

            if (!_MoveShortcut(node, to))
                return;
            if (!treeControl1.TreeList.MoveNode(node, to))
                _MoveShortcut(node, prev);

        }

        /// <summary>
        /// Moves a favorite's file or directory into the target folder under the same file name. It
        /// returns false for a non-folder target or any I/O error, for example when the name
        /// already exists there; errors are traced quietly.
        /// </summary>
        bool _MoveShortcut(TreeListNode node, TreeListNode to)
        {
            bool ok = false;
            FavoriteItem item = TreeControl.GetNodeItem(node) as FavoriteItem;
            FavoriteItem toItem = TreeControl.GetNodeItem(to) as FavoriteItem;
            if (!toItem.IsFolder)
                return ok;

            try
            {
                string targetPath = Path.Combine(toItem.Path, Path.GetFileName(item.Path));

                if (item.IsFolder)
                    Directory.Move(item.Path, targetPath);
                else
                    File.Move(item.Path, targetPath);
                ok = true;
            }
            catch (Exception exc) { Tracer.TraceException(exc, false, ErrorLevel.None); }

            return ok;
        }

        /// <summary>
        /// Deletes what a node stands for on disk. A directory is deleted with all its contents,
        /// and a shortcut or a FavoritePSTItem's shortcut file is deleted on its own. The root is
        /// never deleted, and nodes of other item types are skipped.
        /// </summary>
        void _RemoveNode(TreeListNode node)
        {
            if (node != _root)
            {
                string path = "";
                if (TreeControl.GetNodeItem(node) is FavoriteItem item)
                {
                    path = item.Path;
                }
                else
                {
                    if (!(TreeControl.GetNodeItem(node) is FavoritePSTItem psItem))
                        return;
                    path = psItem.ShortcutPath;
                }
                try
                {
                    if (Folders.IsThisDirectory(path))
                        Directory.Delete(path, true);
                    else
                        File.Delete(path);
                }
                catch (Exception exc)
                {
                    Tracer.TraceException(exc, false, ErrorLevel.Warning);
                }
            }
        }

        /// <summary>
        /// Asks once for confirmation, deletes each node's file or directory, then reloads from the
        /// root.
        /// </summary>
        void _RemoveNodes(TreeListNode[] nodes)
        {
            if (nodes.Length > 0)
            {
                if (NotifyBox.ShowQuestion(Localizer.Form_Favorites_AskRemove, MessageBoxButtons.YesNo) != DialogResult.Yes)
                    return;

                // When the root is among the selected nodes, the list is replaced by the root's
                // direct children, which empties the favorites folder but keeps the folder itself.
                if (Array.IndexOf(nodes, _root) >= 0)
                {
                    nodes = new TreeListNode[_root.Nodes.Count];
                    _root.Nodes.CopyTo(nodes, 0);
                }
                foreach (TreeListNode node in nodes)
                    _RemoveNode(node);

                treeControl1.ReloadTree(_root);

            }
        }

        /// <summary>
        /// File.GetAttributes is only a probe: a missing file or directory throws an IOException
        /// subtype, and the node is then removed from the tree before any links are gathered.
        /// </summary>
        void _GetLinks(TreeListNode node, ICollection<MailLink> links, bool recursively)
        {
            FavoriteItem item = TreeControl.GetNodeItem(node) as FavoriteItem;
            if (item != null)
            {
                try
                {
                    File.GetAttributes(item.Path);
                }
                catch (IOException)
                {
                    // remove bad path from tree
                    node.TreeList.DeleteNode(node);
                    return;
                }
                _GetLinks(item.Path, links, recursively);
            }
        }

        /// <summary>
        /// Appends mail links for a favorite path. A folder, or a shortcut to a folder, is
        /// enumerated and every mail header found is added. A shortcut to a mail file adds one link
        /// built from its target and arguments. Other targets add nothing, and every error is
        /// traced.
        /// </summary>
        void _GetLinks(string path, ICollection<MailLink> links, bool recursively)
        {
            try
            {
                string pth = "";
                if (Folders.IsThisDirectory(path))
                {
                    pth = path;
                }
                else
                {
                    ShortcutFile sc = ShortcutFile.Open(path);
                    if (Folders.IsThisDirectory(sc.TargetPath))
                    {
                        pth = sc.TargetPath;
                    }
                    else if (Zaltenor.Mail.Helper.IsMailFile(sc.TargetPath))
                    {
                        MailLink link = new MailLink(sc.TargetPath, sc.Arguments);
                        links.Add(link);
                    }
                }
                if (!string.IsNullOrEmpty(pth))
                {
                    // ActionEnumFiles runs to completion, or is canceled, before its Result is
                    // used; if it was canceled no headers are collected.
                    ActionEnumFiles ef = new ActionEnumFiles(pth, recursively);
                    ef.Run();
                    if (!ef.Canceled)
                    {
                        // collect mail headers
                        List<MailHeader> headers = new List<MailHeader>();
                        try
                        {
                            // Header collection runs on a worker task, but Wait blocks here until
                            // it ends, so `links` is complete when this method returns; a failure
                            // inside the task surfaces from Wait and is traced.
                            System.Threading.Tasks.Task.Run(() => 
                            {
                                MailManagerReplacementHelper.CollectHeaders(ef.Result, headers);
                                foreach (MailHeader header in headers)
                                {
                                    links.Add(header);
                                }
                            }).Wait();
                        }
                        catch (Exception exc)
                        {
                            Tracer.TraceException(exc, true, ErrorLevel.Error);
                        }
                    }
                }
            }
            catch (Exception exc) { Tracer.TraceException(exc, false, ErrorLevel.Error); }
        }

        /// <summary>
        /// Works out the paths for the first selected or focused node and raises OpenFolders. A
        /// favorite folder yields its own path, or in recursive mode under the favorites folder
        /// every shortcut target beneath it. A shortcut yields its target, a container folder
        /// yields a container path with the recursion flag, and a container file yields its path.
        /// Unknown items raise the event with an empty list.
        /// </summary>
        void _OnBrowse(bool recursively)
        {
            if (OpenFolders != null)
            {
                TreeListNode node = treeControl1.CollectSelectionWithFocused().FirstOrDefault();
                if (node == null)
                    return;
                List<string> folders = new List<string>();

                IFolderTreeNodeItem item = node.Tag as IFolderTreeNodeItem;

                if (item != null)
                {
                    switch (item)
                    {
                        case FavoriteItem favoriteItem:
                        {
                            if (favoriteItem.IsFolder)
                            {
                                if(favoriteItem.Path.StartsWith(_favFolder) & recursively)
                                    GetAllLinkFoldersRecursively(favoriteItem.Path, folders, recursively);
                                else
                                    folders.Add(favoriteItem.Path);
                            }
                            else
                            {
                                ShortcutFile sc = ShortcutFile.Open(favoriteItem.Path);
                                folders.Add(sc.TargetPath);
                            }

                            break;
                        }
                        case PstFolderItem folderItem:
                            // подготовка путей, переходим в контейнер, на папку
                            MailContainerPath path = new MailContainerPath(
                                folderItem.FilePath,
                                folderItem.FolderPath,
                                recursively);
                            folders.Add(path.ToString());
                            break;
                        case PstFileItem pstFileItem:
                            folders.Add(pstFileItem.Path);
                            break;
                    }
                }

                OpenFolders(this, new FavoritesTreeOpenArgs(folders, recursively));
            }
        }

        /// <summary>
        /// Collects the targets of the `.lnk` files in `rootFolder`, and with `recursively` also
        /// those in every subdirectory at any depth. The directories themselves are not added.
        /// </summary>
        void GetAllLinkFoldersRecursively(string rootFolder, List<string> folders, bool recursively)
        {
            string[] favs = Directory.GetFiles(rootFolder, "*" + _lnkExtension);
            foreach (string sc in favs)
            {
                ShortcutFile file = ShortcutFile.Open(sc);
                folders.Add(file.TargetPath);
            }
            if (recursively)
            {
                var dirs = Directory.GetDirectories(rootFolder);
                foreach (var folder in dirs)
                {
                    GetAllLinkFoldersRecursively(folder, folders, recursively);
                }
            }
        }

        /// <summary>
        /// Makes sure the favorites folder exists. If the tree is still empty it creates the root
        /// node, then expands the root so its first level is listed.
        /// </summary>
        private void _FavoritesTree_Load(object sender, EventArgs e)
        {
            try
            {
                if (!Directory.Exists(FavoritesFolder))
                    Directory.CreateDirectory(FavoritesFolder); 
            }
            catch (Exception exc)
            {
                Tracer.TraceException(exc, true, ErrorLevel.Error);
            }
            if (treeControl1.TreeList.Nodes.Count == 0)
                _root = treeControl1.AppendTreeNode(null, new FavoriteItem("\\", FavoritesFolder, true));
            _root.Expanded = true;
        }

        /// <summary>
        /// Fills a node's children when it is expanded. Shell folders list their subfolders, extra
        /// nodes come from FolderTree_PrepareExtraNodes, and a favorite then adds a child for each
        /// directory in its folder (or in its shortcut's target) plus each shortcut that points to
        /// a directory. An unreadable folder stops after the shell and extra nodes.
        /// </summary>
        private void _TreeControl_PrepareNodeTree(object sender, TreeNodeEventArgs e)
        {
            ShellItem item = (TreeControl.GetNodeItem(e.Node) as NodeItem)?.ShellItem;
            if (item != null)
            {
                item.Expand(false, true, Handle);
                foreach (ShellItem folder in item.SubFolders)
                {
                    TreeListNode node = treeControl1.AppendTreeNode(e.Node, new NodeItem(folder));
                    _AssignIcon(node);
                }
            }
            PrepareExtraNodesArgs args = new PrepareExtraNodesArgs(e.Node);
            FolderTree_PrepareExtraNodes(this, args);

            // copy sub-folders
            FavoriteItem fi = TreeControl.GetNodeItem(e.Node) as FavoriteItem;
            if (fi == null)
                return;

            string fiPath = "";
            if (fi.IsFolder)
                fiPath = fi.Path;
            else
            {
                ShortcutFile file = ShortcutFile.Open(fi.Path);
                fiPath = file.TargetPath;
            }

            string[] dirs;
            string[] favs;
            try
            {
                dirs = Directory.GetDirectories(fiPath);
                favs = Directory.GetFiles(fiPath, "*" + _lnkExtension);
            }
            catch
            {
                return;
            }

            foreach (string dir in dirs)
            {
                FavoriteItem dirItem = new FavoriteItem(Path.GetFileName(dir), dir, true);
                TreeListNode newNode = treeControl1.AppendTreeNode(e.Node, dirItem);
                _AssignNodeIcon(newNode);
            }
            foreach (string fav in favs)
            {
                FavoriteItem newItem = new FavoriteItem(Path.GetFileNameWithoutExtension(fav), fav, false);
                AddSubdirsToFavorites(newItem, e.Node);
            }
        }

        /// <summary>
        /// Only shortcuts whose target is an existing directory get a node here. The node is built
        /// as a shell item so it can expand like a real folder, then its Tag is swapped back to the
        /// FavoriteItem so that rename, delete and move still act on the shortcut file.
        /// </summary>
        private void AddSubdirsToFavorites(FavoriteItem favItem, TreeListNode node)
        {
            string sourceFolderPath = favItem.Path;
            if (!Folders.IsThisDirectory(sourceFolderPath))
            {
                ShortcutFile refFile = ShortcutFile.Open(sourceFolderPath);
                if (Folders.IsThisDirectory(refFile.TargetPath))
                {
                    DirectoryInfo srcFolderInfo = new DirectoryInfo(refFile.TargetPath);
                    ShellItem pItem = TreeListNodeHelper.GetItem(node) as ShellItem;
                    ShellItem newItem = new ShellItem(_browser, pItem, srcFolderInfo, Tracer.TraceDebug);
                    TreeListNode newNode = treeControl1.AppendTreeNode(node, new NodeItem(newItem));
                    newNode.Tag = favItem; //restore FavoriteItem
                }
            }
        }

        /// <summary>
        /// Starts a drag with the selection plus the node under the mouse if it is not already
        /// selected. The data carries mail links for external targets (gathered without recursion)
        /// and the node list under the internal format for moves inside this tree.
        /// </summary>
        private void _TreeControl_StartDragging(object sender, TreeDraggingEventArgs e)
        {
            List<TreeListNode> selection = new List<TreeListNode>(e.Selection);
            if (e.HitInfo.Node != null && selection.IndexOf(e.HitInfo.Node) < 0)
                selection.Add(e.HitInfo.Node);

            if (selection.Count > 0)
            {
                DataObject dobj = new DataObject();

                List<MailLink> links = new List<MailLink>();
                foreach (TreeListNode node in selection)
                    _GetLinks(node, links, false);

                if (links.Count > 0)
                    DragAndDrop.Generate(dobj, links.ToArray()); //внешнее перетаскивание

                dobj.SetData(_dropFormat, selection);
                DoDragDrop(dobj, DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Link);
            }
        }

        /// <summary>
        /// Sets the effect from _DropEffect and expands a collapsed node under the cursor, so the
        /// user can reach deeper folders during the drag.
        /// </summary>
        private void _TreeList_DragOver(object sender, DragEventArgs e)
        {
            Point pos = treeControl1.TreeList.PointToClient(new Point(e.X, e.Y));
            e.Effect = _DropEffect(e.Data, e.AllowedEffect, pos);
            if (e.Effect != DragDropEffects.None)
            {
                TreeListNode node = treeControl1.GetNodeByPoint(pos);
                if (node != null && !node.Expanded)
                    node.Expanded = true;
            }
        }

        /// <summary>
        /// Recomputes the effect at the drop point and only acts if it is not None, showing a wait
        /// cursor while files are created or moved.
        /// </summary>
        private void _TreeList_DragDrop(object sender, DragEventArgs e)
        {
            Point pos = treeControl1.TreeList.PointToClient(new Point(e.X, e.Y));
            e.Effect = _DropEffect(e.Data, e.AllowedEffect, pos);
            if (e.Effect != DragDropEffects.None)
            {
                Cursor = Cursors.WaitCursor;
                TreeListNode node = _DropNode(pos);
                _DropTo(node, e.Data);
                Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Renames the favorite's directory, or its shortcut file with the extension appended. An
        /// empty or unchanged name does nothing.
        /// </summary>
        private void _TreeControl_EndEditing(object sender, EditNodeEventArgs e)
        {
            FavoriteItem item = e.Item as FavoriteItem;
            // Only favourites are renamed on disk; other nodes shown under them keep their names.
            if (item != null && !string.IsNullOrEmpty(e.Value) && e.Value != item.Name)
            {
                try
                {
                    string newPath = Path.Combine(Path.GetDirectoryName(item.Path), e.Value);
                    if (Folders.IsThisDirectory(item.Path))
                        Directory.Move(item.Path, newPath);
                    else
                        File.Move(item.Path, newPath + _lnkExtension);
                }
                catch (Exception exc)
                {
                    Tracer.TraceException(exc, true, ErrorLevel.Error);
                    // Rejecting the edit keeps the old caption, so the tree still matches the name
                    // on disk.
                    e.Accept = false;
                }
            }
        }

        private void _TreeControl_ItemDelete(object sender, TreeSelectionEventArgs e)
        {
            _RemoveNodes(e.Selection);
        }

        private void _TreeControl_ItemBrowsed(object sender, TreeSelectionEventArgs e)
        {
            _OnBrowse(false);
        }

        /// <summary>
        /// Focusing any node other than the root browses it recursively, except while AddPath has
        /// cleared UpdateContent or before the root exists.
        /// </summary>
        private void _TreeList_FocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
        {
            if (e.Node != _root && _root != null && UpdateContent)
                _OnBrowse(true);
        }

        /// <summary>
        /// Rebrowses the current selection without recursion, and only while the control is
        /// visible.
        /// </summary>
        public void ReloadMailList()
        {
            if (this.Visible)
                _OnBrowse(false);
        }

        /// <summary>
        /// Starts with every command enabled, then disables by the first matching case. A
        /// multi-selection cannot add a folder or rename; a click on empty space cannot remove or
        /// rename; a shortcut cannot hold a new folder; the root cannot be removed or renamed.
        /// </summary>
        private void _TreeControl_ShowPopupMenu(object sender, TreePopupMenuEventArgs e)
        {
            barItem_NewFolder.Enabled = true;
            barItem_RemoveItems.Enabled = true;
            barItem_RenameItem.Enabled = true;
            if (e.Selection.Length > 0)
            {
                barItem_NewFolder.Enabled = false;
                barItem_RenameItem.Enabled = false;
            }
            else if (e.Node == null)
            {
                barItem_RemoveItems.Enabled = false;
                barItem_RenameItem.Enabled = false;
            }
            else if (!e.Item.IsFolder)
            {
                barItem_NewFolder.Enabled = false;
            }
            else if (e.Node == _root)
            {
                barItem_RemoveItems.Enabled = false;
                barItem_RenameItem.Enabled = false;
            }

            popupMenu1.ShowPopup(PointToScreen(e.Point));
        }

        /// <summary>
        /// Creates a new folder under the focused node, using the localized default name;
        /// _AddFolder ignores the request when the focused node is not a folder.
        /// </summary>
        private void _BarItem_NewFolder_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            TreeListNode node = treeControl1.TreeList.FocusedNode;
            if (node != null)
                _AddFolder(node, Localizer.Form_Favorites_NewFolder);
        }

        /// <summary>
        /// Removes the explicit selection if there is one, and otherwise the focused node.
        /// </summary>
        private void _BarItem_RemoveItems_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            TreeListNode[] nodes = treeControl1.CollectSelection();
            if (nodes.Length > 0)
                _RemoveNodes(nodes);
            else if (treeControl1.TreeList.FocusedNode != null)
                _RemoveNodes(new TreeListNode[] { treeControl1.TreeList.FocusedNode });
        }

        /// <summary>
        /// Renaming the root is refused here as well as through the popup menu.
        /// </summary>
        private void _BarItem_RenameItem_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            if (treeControl1.TreeList.FocusedNode != _root)
                treeControl1.BeginEditNode();
        }

        private void _BarItem_Browse_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            _OnBrowse(false);
        }

        private void _BarItem_BrowseFavRecursively_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            _OnBrowse(true);
        }

        /// <summary>
        /// Disposes the designer container, which owns the bar manager and popup menu, before the
        /// base control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: a tree control filling the area, a bar manager with three hidden bars,
        /// and a popup menu with the browse, recursive browse, new folder, rename and remove
        /// commands. Their captions are replaced in _UpdateLocalization, and Load is hooked to
        /// _FavoritesTree_Load.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            treeControl1 = new TreeControl();
            barManager1 = new DevExpress.XtraBars.BarManager(components);
            bar1 = new DevExpress.XtraBars.Bar();
            bar2 = new DevExpress.XtraBars.Bar();
            bar3 = new DevExpress.XtraBars.Bar();
            barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            barItem_NewFolder = new DevExpress.XtraBars.BarButtonItem();
            barItem_RenameItem = new DevExpress.XtraBars.BarButtonItem();
            barItem_RemoveItems = new DevExpress.XtraBars.BarButtonItem();
            barItem_Browse = new DevExpress.XtraBars.BarButtonItem();
            popupMenu1 = new DevExpress.XtraBars.PopupMenu(components);
            barItem_BrowseFavRecursively = new DevExpress.XtraBars.BarButtonItem();
            ((System.ComponentModel.ISupportInitialize)barManager1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)popupMenu1).BeginInit();
            SuspendLayout();
            // 
            // treeControl1
            // 
            treeControl1.Dock = DockStyle.Fill;
            treeControl1.Editable = true;
            treeControl1.Location = new Point(0, 49);
            treeControl1.Name = "treeControl1";
            treeControl1.PostBrowsable = true;
            treeControl1.Size = new Size(336, 624);
            treeControl1.TabIndex = 0;
            // 
            // barManager1
            // 
            barManager1.Bars.AddRange(new DevExpress.XtraBars.Bar[] { bar1, bar2, bar3 });
            barManager1.DockControls.Add(barDockControlTop);
            barManager1.DockControls.Add(barDockControlBottom);
            barManager1.DockControls.Add(barDockControlLeft);
            barManager1.DockControls.Add(barDockControlRight);
            barManager1.Form = this;
            barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] { barItem_NewFolder, barItem_RenameItem, barItem_RemoveItems, barItem_Browse, barItem_BrowseFavRecursively });
            barManager1.MainMenu = bar2;
            barManager1.MaxItemId = 5;
            barManager1.StatusBar = bar3;
            // 
            // bar1
            // 
            bar1.BarName = "Tools";
            bar1.DockCol = 0;
            bar1.DockRow = 1;
            bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            bar1.OptionsBar.AllowQuickCustomization = false;
            bar1.OptionsBar.DisableClose = true;
            bar1.OptionsBar.UseWholeRow = true;
            bar1.Text = "Tools";
            bar1.Visible = false;
            // 
            // bar2
            // 
            bar2.BarName = "Main menu";
            bar2.DockCol = 0;
            bar2.DockRow = 0;
            bar2.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            bar2.FloatLocation = new Point(361, 151);
            bar2.OptionsBar.MultiLine = true;
            bar2.OptionsBar.UseWholeRow = true;
            bar2.Text = "Main menu";
            bar2.Visible = false;
            // 
            // bar3
            // 
            bar3.BarName = "Status bar";
            bar3.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Bottom;
            bar3.DockCol = 0;
            bar3.DockRow = 0;
            bar3.DockStyle = DevExpress.XtraBars.BarDockStyle.Bottom;
            bar3.OptionsBar.AllowQuickCustomization = false;
            bar3.OptionsBar.DrawDragBorder = false;
            bar3.OptionsBar.UseWholeRow = true;
            bar3.Text = "Status bar";
            bar3.Visible = false;
            // 
            // barItem_NewFolder
            // 
            barItem_NewFolder.Caption = "_NewFolder";
            barItem_NewFolder.Glyph = Properties.Resources.FolderAdd16x16;
            barItem_NewFolder.Id = 0;
            barItem_NewFolder.Name = "barItem_NewFolder";
            barItem_NewFolder.ItemClick += _BarItem_NewFolder_ItemClick;
            // 
            // barItem_RenameItem
            // 
            barItem_RenameItem.Caption = "_RenameItem";
            barItem_RenameItem.Glyph = Properties.Resources.EditText16x16;
            barItem_RenameItem.Id = 1;
            barItem_RenameItem.Name = "barItem_RenameItem";
            barItem_RenameItem.ItemClick += _BarItem_RenameItem_ItemClick;
            // 
            // barItem_RemoveItems
            // 
            barItem_RemoveItems.Caption = "_RemoveItems";
            barItem_RemoveItems.Glyph = Properties.Resources.Delete16x16;
            barItem_RemoveItems.Id = 2;
            barItem_RemoveItems.Name = "barItem_RemoveItems";
            barItem_RemoveItems.ItemClick += _BarItem_RemoveItems_ItemClick;
            // 
            // barItem_Browse
            // 
            barItem_Browse.Caption = "_Browse";
            barItem_Browse.Id = 3;
            barItem_Browse.Name = "barItem_Browse";
            barItem_Browse.ItemClick += _BarItem_Browse_ItemClick;
            // 
            // popupMenu1
            // 
            popupMenu1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
                new DevExpress.XtraBars.LinkPersistInfo(barItem_Browse, true),
                new DevExpress.XtraBars.LinkPersistInfo(barItem_BrowseFavRecursively),
                new DevExpress.XtraBars.LinkPersistInfo(barItem_NewFolder, true),
                new DevExpress.XtraBars.LinkPersistInfo(barItem_RenameItem),
                new DevExpress.XtraBars.LinkPersistInfo(barItem_RemoveItems) });
            popupMenu1.Manager = barManager1;
            popupMenu1.Name = "popupMenu1";
            // 
            // barItem_BrowseFavRecursively
            // 
            barItem_BrowseFavRecursively.Caption = "_BrowseFavRecursively";
            barItem_BrowseFavRecursively.Id = 4;
            barItem_BrowseFavRecursively.Name = "barItem_BrowseFavRecursively";
            barItem_BrowseFavRecursively.ItemClick += _BarItem_BrowseFavRecursively_ItemClick;
            // 
            // FavoritesTree
            // 
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(treeControl1);
            Controls.Add(barDockControlLeft);
            Controls.Add(barDockControlRight);
            Controls.Add(barDockControlBottom);
            Controls.Add(barDockControlTop);
            Name = "FavoritesTree";
            Size = new Size(336, 695);
            Load += _FavoritesTree_Load;
            ((System.ComponentModel.ISupportInitialize)barManager1).EndInit();
            ((System.ComponentModel.ISupportInitialize)popupMenu1).EndInit();
            ResumeLayout(false);
        }

        /// <summary>
        /// Root of all favorites: a "Favorites" subfolder of the application data folder. It is
        /// created on demand by the constructor and by Load.
        /// </summary>
        static string _favFolder = Path.Combine(Folders.DataFolder, "Favorites");
        /// <summary>
        /// Clipboard format name under which StartDragging stores the dragged node list. Its
        /// presence is what marks a drop as an internal move.
        /// </summary>
        static string _dropFormat = "Zaltenor.MV.Favorites";
    }
}

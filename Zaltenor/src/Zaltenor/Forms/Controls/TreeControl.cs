using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;

namespace Zaltenor.Forms.Controls
{
	/// <summary>
	/// A tree of IFolderTreeNodeItem nodes (in Tag). Child nodes are made when a node is first
	/// expanded or reloaded (PrepareNodeTree). Ctrl+click adds nodes to the selection; Delete,
	/// Enter or a double click, a right click, a drag and a finished text edit are reported as events.
	/// </summary>
	public class TreeControl : BaseControl
	{
		/// <summary>Tag of the placeholder child that makes a not yet read node expandable.</summary>
		static readonly object _notRead = new object();

		readonly TreeList _treeList = new TreeList();
		readonly ImageList _imageList = new ImageList();
		readonly Dictionary<Image, int> _imageIndexes = new Dictionary<Image, int>();
		readonly List<TreeListNode> _selection = new List<TreeListNode>();

		public TreeControl()
		{
			_imageList.ColorDepth = ColorDepth.Depth32Bit;
			_imageList.ImageSize = new Size(16, 16);
			AddIcon(ExtractIcons.GetShellIcon(ShellIconIndex.Folder));
			_treeList.ImageList = _imageList;
			_treeList.Dock = DockStyle.Fill;
			_treeList.BeforeExpand += _TreeList_BeforeExpand;
			_treeList.NodeMouseClick += _TreeList_NodeMouseClick;
			_treeList.MouseUp += _TreeList_MouseUp;
			_treeList.KeyDown += _TreeList_KeyDown;
			_treeList.NodeMouseDoubleClick += _TreeList_NodeMouseDoubleClick;
			_treeList.ItemDrag += _TreeList_ItemDrag;
			_treeList.AfterLabelEdit += _TreeList_AfterLabelEdit;
			Controls.Add(_treeList);
		}

		/// <summary>Child nodes of Node are to be appended.</summary>
		public event EventHandler<TreeNodeEventArgs> PrepareNodeTree;
		public event EventHandler<TreeDraggingEventArgs> StartDragging;
		public event EventHandler<EditNodeEventArgs> EndEditing;
		/// <summary>Delete pressed.</summary>
		public event EventHandler<TreeSelectionEventArgs> ItemDelete;
		/// <summary>Enter pressed or a node double-clicked (when PostBrowsable).</summary>
		public event EventHandler<TreeSelectionEventArgs> ItemBrowsed;
		public event EventHandler<TreePopupMenuEventArgs> ShowPopupMenu;

		public TreeList TreeList
		{
			get { return _treeList; }
		}

		public ImageList ImageList
		{
			get { return _imageList; }
		}

		/// <summary>Node texts can be edited.</summary>
		public bool Editable
		{
			get { return _treeList.OptionsBehavior.Editable; }
			set { _treeList.OptionsBehavior.Editable = value; }
		}

		/// <summary>Enter and double click raise ItemBrowsed.</summary>
		public bool PostBrowsable { get; set; }

		public static IFolderTreeNodeItem GetNodeItem(TreeListNode node)
		{
			return node == null ? null : node.Tag as IFolderTreeNodeItem;
		}

		/// <summary>Adds an image to the tree's images; its index.</summary>
		public int AddIcon(Image image)
		{
			int index;
			if (!_imageIndexes.TryGetValue(image, out index))
			{
				_imageList.Images.Add(image);
				_imageIndexes.Add(image, index = _imageList.Images.Count - 1);
			}
			return index;
		}

		public void AssignNodeIcons(TreeListNode node, Image image, Image selectedImage)
		{
			node.ImageIndex = AddIcon(image);
			node.SelectedImageIndex = AddIcon(selectedImage ?? image);
		}

		/// <summary>Appends a node for item under parent (null: a root), with the icons of its path.</summary>
		public TreeListNode AppendTreeNode(TreeListNode parent, IFolderTreeNodeItem item)
		{
			TreeListNode node = _treeList.AppendNode(item.Name, parent, item);
			AssignNodeIcons(node, ExtractIcons.GetAssociated(item.Path, false, false), ExtractIcons.GetAssociated(item.Path, false, true));
			if (item.IsFolder)
				_treeList.AppendNode(string.Empty, node, _notRead);
			return node;
		}

		/// <summary>Makes the child nodes of node again; expands it when expand is set.</summary>
		public void ReloadTree(TreeListNode node, bool expand = true)
		{
			if (node == null)
				return;
			_treeList.BeginUpdate();
			try
			{
				_selection.RemoveAll(n => n != node && _IsInside(n, node));
				_Prepare(node);
				if (expand)
					node.Expanded = true;
			}
			finally
			{
				_treeList.EndUpdate();
			}
		}

		public TreeListNode GetNodeByPoint(Point point)
		{
			return _treeList.GetNodeAt(point);
		}

		/// <summary>The Ctrl+clicked nodes.</summary>
		public TreeListNode[] CollectSelection()
		{
			_selection.RemoveAll(n => n.TreeList != _treeList);
			return _selection.ToArray();
		}

		/// <summary>The focused node first, then the other selected nodes.</summary>
		public TreeListNode[] CollectSelectionWithFocused()
		{
			List<TreeListNode> nodes = new List<TreeListNode>();
			if (_treeList.FocusedNode != null)
				nodes.Add(_treeList.FocusedNode);
			nodes.AddRange(CollectSelection().Where(n => n != _treeList.FocusedNode));
			return nodes.ToArray();
		}

		/// <summary>Starts editing the focused node's text.</summary>
		public void BeginEditNode()
		{
			_treeList.ShowEditor();
		}

		/// <summary>Makes the child nodes of node; each shows the name of the item in its Tag.</summary>
		void _Prepare(TreeListNode node)
		{
			node.Nodes.Clear();
			PrepareNodeTree?.Invoke(this, new TreeNodeEventArgs(node));
			foreach (TreeListNode child in node.Nodes)
			{
				IFolderTreeNodeItem item = GetNodeItem(child);
				if (item != null && child.Text != item.Name)
					child.Text = item.Name;
			}
		}

		static bool _IsInside(TreeListNode node, TreeListNode ancestor)
		{
			for (TreeListNode n = node; n != null; n = n.ParentNode)
				if (n == ancestor)
					return true;
			return false;
		}

		void _SetSelected(TreeListNode node, bool selected)
		{
			if (selected == _selection.Contains(node))
				return;
			if (selected)
				_selection.Add(node);
			else
				_selection.Remove(node);
			node.BackColor = selected ? SystemColors.Highlight : Color.Empty;
			node.ForeColor = selected ? SystemColors.HighlightText : Color.Empty;
		}

		void _ClearSelection()
		{
			foreach (TreeListNode node in _selection.ToArray())
				_SetSelected(node, false);
		}

		void _TreeList_BeforeExpand(object sender, TreeViewCancelEventArgs e)
		{
			TreeListNode node = (TreeListNode)e.Node;
			if (node.Nodes.Count == 1 && node.Nodes[0].Tag == _notRead)
			{
				Cursor = Cursors.WaitCursor;
				try
				{
					_Prepare(node);
				}
				finally
				{
					Cursor = Cursors.Default;
				}
			}
		}

		void _TreeList_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
		{
			if (e.Button != MouseButtons.Left)
				return;
			TreeListNode node = (TreeListNode)e.Node;
			if ((ModifierKeys & Keys.Control) != 0)
			{
				if (_selection.Count == 0 && _treeList.FocusedNode != null && _treeList.FocusedNode != node)
					_SetSelected(_treeList.FocusedNode, true);
				_SetSelected(node, !_selection.Contains(node));
			}
			else
				_ClearSelection();
		}

		void _TreeList_MouseUp(object sender, MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Right)
				return;
			TreeListNode node = _treeList.GetNodeAt(e.Location);
			if (node != null && !_selection.Contains(node))
			{
				_ClearSelection();
				_treeList.FocusedNode = node;
			}
			ShowPopupMenu?.Invoke(this, new TreePopupMenuEventArgs(CollectSelection(), node, _treeList.Location + (Size)e.Location));
		}

		void _TreeList_KeyDown(object sender, KeyEventArgs e)
		{
			if (_treeList.SelectedNode != null && _treeList.SelectedNode.IsEditing)
				return;
			if (e.KeyCode == Keys.Delete && ItemDelete != null)
			{
				TreeListNode[] nodes = CollectSelectionWithFocused();
				if (nodes.Length > 0)
					ItemDelete(this, new TreeSelectionEventArgs(nodes));
				e.Handled = true;
			}
			else if (e.KeyCode == Keys.Enter && PostBrowsable && _treeList.FocusedNode != null)
			{
				ItemBrowsed?.Invoke(this, new TreeSelectionEventArgs(CollectSelectionWithFocused()));
				e.Handled = true;
			}
			else if (e.KeyCode == Keys.F2 && Editable)
				BeginEditNode();
		}

		void _TreeList_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
		{
			if (PostBrowsable && e.Button == MouseButtons.Left)
				ItemBrowsed?.Invoke(this, new TreeSelectionEventArgs(new[] { (TreeListNode)e.Node }));
		}

		void _TreeList_ItemDrag(object sender, ItemDragEventArgs e)
		{
			TreeListNode node = e.Item as TreeListNode;
			if (node == null || StartDragging == null)
				return;
			TreeListHitInfo hitInfo = _treeList.CalcHitInfo(new Point(node.Bounds.X + 1, node.Bounds.Y + node.Bounds.Height / 2));
			StartDragging(this, new TreeDraggingEventArgs(CollectSelection(), hitInfo));
		}

		void _TreeList_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
		{
			if (e.Label == null || EndEditing == null)
				return;
			EditNodeEventArgs args = new EditNodeEventArgs((TreeListNode)e.Node, e.Label);
			EndEditing(this, args);
			if (!args.Accept)
			{
				e.CancelEdit = true;
				return;
			}
			// The item still names the old path: the parent's nodes are made again once the edit ends.
			TreeListNode parent = ((TreeListNode)e.Node).ParentNode;
			if (parent != null)
				BeginInvoke(new MethodInvoker(() => ReloadTree(parent)));
		}
	}
}

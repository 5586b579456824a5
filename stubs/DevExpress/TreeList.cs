// Stand-in for DevExpress: DevExpress.XtraTreeList (with .Nodes). A TreeList is a TreeView whose
// nodes are TreeListNodes (TreeNodes carrying Tag); the focused node is the selected node, and
// editing a node is the TreeView's label editing (AfterLabelEdit reports the new text).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList
{
	public delegate void FocusedNodeChangedEventHandler(object sender, FocusedNodeChangedEventArgs e);

	public class FocusedNodeChangedEventArgs : EventArgs
	{
		public FocusedNodeChangedEventArgs(TreeListNode node) { Node = node; }

		public TreeListNode Node { get; private set; }
	}

	/// <summary>What lies under a point of the tree.</summary>
	public class TreeListHitInfo
	{
		internal TreeListHitInfo(TreeListNode node) { Node = node; }

		public TreeListNode Node { get; private set; }
	}

	public class TreeList : TreeView
	{
		public TreeList()
		{
			HideSelection = false;
			OptionsBehavior = new TreeListOptionsBehavior(this);
		}

		/// <summary>The root nodes.</summary>
		public new TreeListNodes Nodes { get { return new TreeListNodes(base.Nodes); } }

		public TreeListNode FocusedNode
		{
			get { return SelectedNode as TreeListNode; }
			set { SelectedNode = value; }
		}

		/// <summary>Image list for the nodes' ImageIndex and SelectedImageIndex.</summary>
		public object SelectImageList
		{
			get { return ImageList; }
			set { ImageList = value as ImageList; }
		}

		public TreeListOptionsBehavior OptionsBehavior { get; private set; }

		public event FocusedNodeChangedEventHandler FocusedNodeChanged;

		/// <summary>Adds a node under parentNode (null: a root node); nodeData is its text (the first
		/// element of an array).</summary>
		public TreeListNode AppendNode(object nodeData, TreeListNode parentNode)
		{
			object[] values = nodeData as object[];
			TreeListNode node = new TreeListNode { Text = Convert.ToString(values != null ? (values.Length > 0 ? values[0] : null) : nodeData) };
			(parentNode != null ? ((TreeNode)parentNode).Nodes : base.Nodes).Add(node);
			return node;
		}

		public TreeListNode AppendNode(object nodeData, TreeListNode parentNode, object tag)
		{
			TreeListNode node = AppendNode(nodeData, parentNode);
			node.Tag = tag;
			return node;
		}

		public void DeleteNode(TreeListNode node)
		{
			if (node != null && node.TreeView == this) node.Remove();
		}

		/// <summary>Moves a node under destination (null: to the root). Refuses (false) a move into
		/// the node itself or one of its descendants.</summary>
		public bool MoveNode(TreeListNode sourceNode, TreeListNode destinationNode)
		{
			if (sourceNode == null || sourceNode.TreeView != this) return false;
			for (TreeNode n = destinationNode; n != null; n = n.Parent)
				if (n == sourceNode) return false;
			sourceNode.Remove();
			(destinationNode != null ? ((TreeNode)destinationNode).Nodes : base.Nodes).Add(sourceNode);
			return true;
		}

		public new TreeListNode GetNodeAt(Point pt) { return base.GetNodeAt(pt) as TreeListNode; }

		public TreeListHitInfo CalcHitInfo(Point pt)
		{
			return new TreeListHitInfo(HitTest(pt).Node as TreeListNode);
		}

		/// <summary>Starts editing the focused node's text (when OptionsBehavior.Editable).</summary>
		public void ShowEditor()
		{
			if (LabelEdit && SelectedNode != null) SelectedNode.BeginEdit();
		}

		protected override void OnAfterSelect(TreeViewEventArgs e)
		{
			base.OnAfterSelect(e);
			FocusedNodeChanged?.Invoke(this, new FocusedNodeChangedEventArgs(e.Node as TreeListNode));
		}

		public class TreeListOptionsBehavior
		{
			readonly TreeView _tree;

			internal TreeListOptionsBehavior(TreeView tree) { _tree = tree; }

			public bool Editable { get { return _tree.LabelEdit; } set { _tree.LabelEdit = value; } }
		}
	}
}

namespace DevExpress.XtraTreeList.Nodes
{
	/// <summary>A tree node; Tag carries the node's data.</summary>
	public class TreeListNode : TreeNode
	{
		public new TreeListNodes Nodes { get { return new TreeListNodes(base.Nodes); } }
		public TreeListNode ParentNode { get { return Parent as TreeListNode; } }
		public TreeList TreeList { get { return TreeView as TreeList; } }

		public bool Expanded
		{
			get { return IsExpanded; }
			set { if (value) Expand(); else Collapse(); }
		}
	}

	/// <summary>The child nodes of a node or the root nodes of a tree.</summary>
	public class TreeListNodes : IEnumerable<TreeListNode>
	{
		readonly TreeNodeCollection _nodes;

		internal TreeListNodes(TreeNodeCollection nodes) { _nodes = nodes; }

		public int Count { get { return _nodes.Count; } }
		public TreeListNode this[int index] { get { return (TreeListNode)_nodes[index]; } }

		public void CopyTo(TreeListNode[] array, int index) { _nodes.CopyTo(array, index); }
		public void Clear() { _nodes.Clear(); }

		public IEnumerator<TreeListNode> GetEnumerator()
		{
			foreach (TreeNode node in _nodes) yield return (TreeListNode)node;
		}

		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}
}

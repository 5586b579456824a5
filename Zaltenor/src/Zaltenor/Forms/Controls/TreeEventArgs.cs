using System;
using System.Drawing;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;

namespace Zaltenor.Forms.Controls
{
	/// <summary>A node whose child nodes are to be made.</summary>
	public class TreeNodeEventArgs : EventArgs
	{
		public TreeNodeEventArgs(TreeListNode node)
		{
			Node = node;
		}

		public TreeListNode Node { get; private set; }
	}

	/// <summary>A node to which extra nodes (mail containers and their folders) may be added.</summary>
	public class PrepareExtraNodesArgs : TreeNodeEventArgs
	{
		public PrepareExtraNodesArgs(TreeListNode node) : base(node)
		{
		}
	}

	/// <summary>The nodes an action applies to.</summary>
	public class TreeSelectionEventArgs : EventArgs
	{
		public TreeSelectionEventArgs(TreeListNode[] selection)
		{
			Selection = selection;
		}

		public TreeListNode[] Selection { get; private set; }
	}

	/// <summary>A context menu is asked for at Point (tree coordinates), over Node (null: empty space).</summary>
	public class TreePopupMenuEventArgs : TreeSelectionEventArgs
	{
		public TreePopupMenuEventArgs(TreeListNode[] selection, TreeListNode node, Point point) : base(selection)
		{
			Node = node;
			Point = point;
		}

		public TreeListNode Node { get; private set; }

		public IFolderTreeNodeItem Item
		{
			get { return TreeControl.GetNodeItem(Node); }
		}

		public Point Point { get; private set; }
	}

	/// <summary>A drag starts from HitInfo.Node with the selected nodes.</summary>
	public class TreeDraggingEventArgs : TreeSelectionEventArgs
	{
		public TreeDraggingEventArgs(TreeListNode[] selection, TreeListHitInfo hitInfo) : base(selection)
		{
			HitInfo = hitInfo;
		}

		public TreeListHitInfo HitInfo { get; private set; }
	}

	/// <summary>A node's text was edited to Value; clearing Accept keeps the old text.</summary>
	public class EditNodeEventArgs : EventArgs
	{
		public EditNodeEventArgs(TreeListNode node, string value)
		{
			Node = node;
			Value = value;
			Accept = true;
		}

		public TreeListNode Node { get; private set; }

		public IFolderTreeNodeItem Item
		{
			get { return TreeControl.GetNodeItem(Node); }
		}

		public string Value { get; private set; }

		public bool Accept { get; set; }
	}
}

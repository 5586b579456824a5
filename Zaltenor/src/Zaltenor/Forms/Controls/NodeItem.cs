/*
 * Wraps a shell item as a folder node item that passes the item's text and path through, and adds
 * a helper that gets a node's underlying object.
 */
using DevExpress.XtraTreeList.Nodes;
using ShellDll;

namespace Zaltenor.Forms.Controls
{
	/// <summary>A shell folder in a tree.</summary>
	public class NodeItem : IFolderTreeNodeItem
	{
		readonly ShellItem _shellItem;

		public NodeItem(ShellItem shellItem)
		{
			_shellItem = shellItem;
		}

		public ShellItem ShellItem
		{
			get { return _shellItem; }
		}

		public string Name
		{
			get { return _shellItem.Text; }
		}

		public string Path
		{
			get { return _shellItem.Path; }
		}

		public bool IsFolder
		{
			get { return true; }
		}

		public bool IsBrowsable
		{
			get { return System.IO.Directory.Exists(_shellItem.Path); }
		}

		public void Refresh()
		{
		}
	}

	public static class TreeListNodeHelper
	{
		/// <summary>The shell item of a NodeItem node, else the node's Tag.</summary>
		public static object GetItem(TreeListNode node)
		{
			if (node == null)
				return null;
			NodeItem item = node.Tag as NodeItem;
			// A NodeItem is unwrapped to its ShellItem; any other Tag, null included, is returned
			// as it is.
			return item != null ? item.ShellItem : node.Tag;
		}
	}
}

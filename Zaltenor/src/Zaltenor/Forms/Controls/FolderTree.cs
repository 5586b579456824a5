using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraTreeList.Nodes;
using Zaltenor.Mail;
using Zaltenor.Toys;

namespace Zaltenor.Forms.Controls
{
	/// <summary>
	/// The file system as a tree: the home folder and the drives (on Unix the root), or a single mail
	/// container. Subfolders are read when a node is first expanded; PrepareUnboundNodes then lets
	/// the owner add more nodes (mail containers and their folders).
	/// </summary>
	public class FolderTree : TreeWithImages
	{
		static readonly StringComparison _pathComparison = Path.DirectorySeparatorChar == '\\' ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;

		public FolderTree()
		{
			treeControl1 = new TreeControl();
			treeControl1.Dock = DockStyle.Fill;
			treeControl1.PrepareNodeTree += _TreeControl_PrepareNodeTree;
			Controls.Add(treeControl1);
			_images = treeControl1.ImageList;
		}

		/// <summary>Raised after the folders of a node are made, to add other nodes to it.</summary>
		public event EventHandler<PrepareExtraNodesArgs> PrepareUnboundNodes;

		public TreeControl Tree
		{
			get { return treeControl1; }
		}

		public IFolderTreeNodeItem SelectedItem
		{
			get { return TreeControl.GetNodeItem(treeControl1.TreeList.FocusedNode); }
		}

		/// <summary>Makes the root nodes: the mail container singleFile alone, or else home and drives.</summary>
		public void FillRoots(string singleFile)
		{
			treeControl1.TreeList.Nodes.Clear();
			if (!string.IsNullOrEmpty(singleFile))
			{
				treeControl1.AppendTreeNode(null, new PstFileItem(singleFile));
				return;
			}
			string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
			if (Directory.Exists(home))
				treeControl1.AppendTreeNode(null, new FolderItem(Localizer.Tree_Home, home));
			if (Path.DirectorySeparatorChar == '/')
				treeControl1.AppendTreeNode(null, new FolderItem(Localizer.Tree_FileSystem, "/"));
			else
			{
				foreach (DriveInfo drive in DriveInfo.GetDrives().Where(d => d.IsReady))
				{
					string name = drive.Name.TrimEnd('\\');
					if (!string.IsNullOrEmpty(drive.VolumeLabel))
						name = drive.VolumeLabel + " (" + name + ")";
					treeControl1.AppendTreeNode(null, new FolderItem(name, drive.RootDirectory.FullName));
				}
			}
		}

		/// <summary>Reads the focused node and its child nodes again.</summary>
		public void RefreshFocusedTree()
		{
			TreeListNode node = treeControl1.TreeList.FocusedNode;
			if (node == null)
				return;
			TreeControl.GetNodeItem(node)?.Refresh();
			treeControl1.ReloadTree(node, node.Expanded);
		}

		/// <summary>
		/// The node of path (a folder, a mail container or a MailContainerPath), expanding the
		/// nodes above it; the deepest node found on the way when there is none for path itself.
		/// Null when no root holds path.
		/// </summary>
		public TreeListNode FindNode(string path, out bool exact)
		{
			exact = false;
			MailContainerPath containerPath;
			string folder = null;
			if (MailContainerPath.TryParse(path, out containerPath))
			{
				path = containerPath.FilePath;
				folder = containerPath.Folder.Replace('\\', '/').Trim('/');
			}

			TreeListNode found = null;
			IEnumerable<TreeListNode> nodes = treeControl1.TreeList.Nodes;
			while (nodes != null)
			{
				// The deepest node whose path is path or a folder above it (roots may lie inside other roots).
				TreeListNode next = nodes
					.Where(n => TreeControl.GetNodeItem(n) != null && _Contains(TreeControl.GetNodeItem(n).Path, path))
					.OrderByDescending(n => TreeControl.GetNodeItem(n).Path.Length)
					.FirstOrDefault();
				if (next == null)
					break;
				found = next;
				if (string.Equals(_Trim(TreeControl.GetNodeItem(next).Path), _Trim(path), _pathComparison))
				{
					exact = true;
					break;
				}
				next.Expanded = true;
				nodes = next.Nodes;
			}

			if (exact && !string.IsNullOrEmpty(folder))
			{
				string sought = "/" + folder;
				exact = false;
				while (found != null && !exact)
				{
					found.Expanded = true;
					TreeListNode next = found.Nodes.FirstOrDefault(n =>
					{
						PstFolderItem item = TreeControl.GetNodeItem(n) as PstFolderItem;
						string p = item == null ? null : "/" + item.FolderPath.Trim('/');
						return p != null && (p == sought || sought.StartsWith(p + "/", StringComparison.Ordinal));
					});
					if (next == null)
						break;
					found = next;
					exact = "/" + ((PstFolderItem)TreeControl.GetNodeItem(next)).FolderPath.Trim('/') == sought;
				}
			}
			return found;
		}

		static string _Trim(string path)
		{
			string root = Path.GetPathRoot(path);
			return path.Length > root.Length ? path.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) : path;
		}

		static bool _Contains(string folder, string path)
		{
			folder = _Trim(folder);
			path = _Trim(path);
			if (string.Equals(folder, path, _pathComparison))
				return true;
			if (!folder.EndsWith(Path.DirectorySeparatorChar.ToString()))
				folder += Path.DirectorySeparatorChar;
			return path.StartsWith(folder, _pathComparison);
		}

		void _TreeControl_PrepareNodeTree(object sender, TreeNodeEventArgs e)
		{
			FolderItem item = TreeControl.GetNodeItem(e.Node) as FolderItem;
			if (item != null)
			{
				try
				{
					foreach (DirectoryInfo dir in new DirectoryInfo(item.Path).GetDirectories()
						.Where(d => (d.Attributes & (FileAttributes.Hidden | FileAttributes.System)) == 0 && !d.Name.StartsWith("."))
						.OrderBy(d => d.Name, StringComparer.CurrentCultureIgnoreCase))
						treeControl1.AppendTreeNode(e.Node, new FolderItem(dir.Name, dir.FullName));
				}
				catch (Exception exc) when (exc is IOException || exc is UnauthorizedAccessException || exc is System.Security.SecurityException)
				{
					Tracer.TraceDebug("Cannot list " + item.Path + ": " + exc.Message);
				}
			}
			PrepareUnboundNodes?.Invoke(this, new PrepareExtraNodesArgs(e.Node));
		}
	}
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraTreeList.Nodes;
using Zaltenor.MailDex.Lib.PST.Messaging;
using Zaltenor.Toys;

namespace Zaltenor.Forms.Controls
{
	/// <summary>
	/// A control around a TreeControl whose folder nodes show the mail containers (PST, OST, MBOX)
	/// in them and, when OpenPSTWithExplorerTree is set, the containers' folders under those.
	/// </summary>
	public class TreeWithImages : BaseControl
	{
		/// <summary>Extension of the shortcut files (see ShortcutFile).</summary>
		protected const string _lnkExtension = ShortcutFile.Extension;

		protected TreeControl treeControl1;
		protected ImageList _images;

		/// <summary>Container nodes get their folders as child nodes.</summary>
		public bool OpenPSTWithExplorerTree { get; set; }

		/// <summary>The mail containers in the folder itemPath, by name.</summary>
		protected virtual List<PstFileItem> GetContainerFiles(string itemPath)
		{
			List<PstFileItem> files = new List<PstFileItem>();
			try
			{
				foreach (string file in Directory.GetFiles(itemPath).OrderBy(f => f, StringComparer.CurrentCultureIgnoreCase))
				{
					if (Zaltenor.Mail.Helper.IsMailContainer(file))
						files.Add(new PstFileItem(file));
				}
			}
			catch (Exception exc) when (exc is IOException || exc is UnauthorizedAccessException)
			{
				Tracer.TraceDebug("Cannot list " + itemPath + ": " + exc.Message);
			}
			return files;
		}

		/// <summary>Adds the extra nodes of e.Node: the containers of a folder, the folders of a container.</summary>
		protected void FolderTree_PrepareExtraNodes(object sender, PrepareExtraNodesArgs e)
		{
			IFolderTreeNodeItem item = TreeControl.GetNodeItem(e.Node);
			if (item is PstFileItem)
			{
				if (OpenPSTWithExplorerTree)
					AddPSTFoldersToTree(e.Node, (PstFileItem)item, treeControl1);
			}
			else if (item is PstFolderItem)
				AddPSTSubfoldersToTree(e.Node, (PstFolderItem)item, treeControl1);
			else if (item != null && item.IsFolder && Folders.IsThisDirectory(item.Path))
				AddPSTFileToTree(e.Node, item.Path, treeControl1);
		}

		/// <summary>Appends a node for each mail container in the folder path.</summary>
		public void AddPSTFileToTree(TreeListNode node, string path, TreeControl tree)
		{
			foreach (PstFileItem file in GetContainerFiles(path))
				tree.AppendTreeNode(node, file);
		}

		/// <summary>Appends a node for each top folder of the container.</summary>
		public void AddPSTFoldersToTree(TreeListNode node, PstFileItem file, TreeControl tree)
		{
			Folder root;
			try
			{
				root = file.RootFolder;
			}
			catch (Exception exc)
			{
				Tracer.TraceException(exc, "Cannot read the folders of " + file.Path, true, ErrorLevel.Warning);
				return;
			}
			if (root != null)
				_AppendFolders(node, file.Path, root, tree);
		}

		/// <summary>Appends a node for each subfolder of a container's folder.</summary>
		public void AddPSTSubfoldersToTree(TreeListNode node, PstFolderItem folder, TreeControl tree)
		{
			_AppendFolders(node, folder.FilePath, folder.Folder, tree);
		}

		static void _AppendFolders(TreeListNode node, string filePath, Folder folder, TreeControl tree)
		{
			foreach (Folder sub in folder.SubFolders)
			{
				TreeListNode child = tree.AppendTreeNode(node, new PstFolderItem(filePath, sub));
				if (sub.SubFolders.Count == 0)
					child.Nodes.Clear();
			}
		}

		/// <summary>Gives node the icons of its item's path.</summary>
		protected void _AssignIcon(TreeListNode node)
		{
			IFolderTreeNodeItem item = TreeControl.GetNodeItem(node);
			if (item != null)
				treeControl1.AssignNodeIcons(node, ExtractIcons.GetAssociated(item.Path, false, false), ExtractIcons.GetAssociated(item.Path, false, true));
		}
	}
}

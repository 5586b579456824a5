/*
 * Adding a favourite writes a shortcut file named after the folder into FavoritesFolder, and a new
 * FavoritesTree reads it back and opens that folder when its node gets focus. The second test
 * reaches private members through reflection. FavoritesTree._GetLinks gives the links a drag would
 * carry, and TreeControl._TreeList_AfterLabelEdit stands in for an ended label edit. Each shortcut
 * is deleted in a finally block, even if an assertion fails.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraTreeList.Nodes;
using Xunit;
using Zaltenor.Forms.Controls;
using Zaltenor.Mail;
using Zaltenor.MV.Controls;

namespace Zaltenor.Tests.Viewer
{
	/// <summary>Favourites: an added folder is kept under the data folder and opens again in the next start's tree.</summary>
	public class FavoritesTreeTests : ViewerFolder
	{
		/// <summary>
		/// The tree control is the single TreeControl among the favourites control's children.
		/// </summary>
		static TreeControl _Tree(FavoritesTree favorites)
		{
			return favorites.Controls.OfType<TreeControl>().Single();
		}

		[Fact]
		public void AddedFolder_IsKept_AndOpensItsFolderInANewTree()
		{
			// The shortcut's name is the test folder's name plus the shortcut extension.
			string shortcut = System.IO.Path.Combine(FavoritesTree.FavoritesFolder, System.IO.Path.GetFileName(Path) + ShortcutFile.Extension);
			try
			{
				using (FavoritesTree favorites = new FavoritesTree())
				{
					favorites.CreateControl();
					favorites.AddPath(Path);
				}
				// The shortcut written by the first tree must point at the test folder.
				Assert.Equal(Path, ShortcutFile.Open(shortcut).TargetPath);

				using (FavoritesTree favorites = new FavoritesTree())
				{
					List<string> opened = null;
					favorites.OpenFolders += (s, e) => opened = e.Folders;
					favorites.CreateControl();
					// Favourites sit under the first root node, each shown by its folder name.
					TreeListNode root = _Tree(favorites).TreeList.Nodes[0];
					TreeListNode node = root.Nodes.Single(n => n.Text == System.IO.Path.GetFileName(Path));

					// Focusing the node raises OpenFolders at once with that folder's path.
					_Tree(favorites).TreeList.FocusedNode = node;

					Assert.Equal(new[] { Path }, opened);
				}
			}
			finally
			{
				System.IO.File.Delete(shortcut);
			}
		}

		[Fact]
		public void Favourite_DragTakesItsMails_AndAContainerShownUnderItKeepsItsName()
		{
			WriteEml("a.eml", "First", "x", DateTime.UtcNow);
			WriteEml("b.eml", "Second", "x", DateTime.UtcNow);
			Directory.CreateDirectory(File("sub"));
			string mbox = WriteMbox(System.IO.Path.Combine("sub", "box.mbox"));
			string shortcut = System.IO.Path.Combine(FavoritesTree.FavoritesFolder, System.IO.Path.GetFileName(Path) + ShortcutFile.Extension);
			try
			{
				using (FavoritesTree favorites = new FavoritesTree())
				{
					favorites.CreateControl();
					favorites.AddPath(Path);
					TreeListNode node = _Tree(favorites).TreeList.Nodes[0].Nodes.Single(n => n.Text == System.IO.Path.GetFileName(Path));

					// What a drag of the favourite carries out of the tree.
					var links = new List<MailLink>();
					typeof(FavoritesTree).GetMethod("_GetLinks", BindingFlags.NonPublic | BindingFlags.Instance, null,
						new[] { typeof(TreeListNode), typeof(ICollection<MailLink>), typeof(bool) }, null).Invoke(favorites, new object[] { node, links, false });
					// The two links match the two EML files at the favourite's top level; the mbox
					// in sub is not among them.
					Assert.Equal(2, links.Count);

					// Renaming the container's node, as the tree's label edit ends.
					node.Expanded = true;
					TreeListNode sub = node.Nodes.Single(n => n.Text == "sub");
					sub.Expanded = true;
					TreeListNode container = sub.Nodes.Single(n => n.Text == "box.mbox");
					// The label edit to "renamed" goes through the tree's own handler. The mbox
					// file must still exist under its old name afterwards.
					typeof(TreeControl).GetMethod("_TreeList_AfterLabelEdit", BindingFlags.NonPublic | BindingFlags.Instance)
						.Invoke(_Tree(favorites), new object[] { _Tree(favorites).TreeList, new NodeLabelEditEventArgs(container, "renamed") });
					Assert.True(System.IO.File.Exists(mbox));
				}
			}
			finally
			{
				System.IO.File.Delete(shortcut);
			}
		}
	}
}

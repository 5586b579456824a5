using System.Collections.Generic;
using System.IO;
using System.Linq;
using DevExpress.XtraTreeList.Nodes;
using Xunit;
using Zaltenor.Forms.Controls;
using Zaltenor.MV.Controls;

namespace Zaltenor.Tests.Viewer
{
	/// <summary>Favourites: an added folder is kept under the data folder and opens again in the next start's tree.</summary>
	public class FavoritesTreeTests : TestFolder
	{
		static TreeControl _Tree(FavoritesTree favorites)
		{
			return favorites.Controls.OfType<TreeControl>().Single();
		}

		[Fact]
		public void AddedFolder_IsKept_AndOpensItsFolderInANewTree()
		{
			string shortcut = System.IO.Path.Combine(FavoritesTree.FavoritesFolder, System.IO.Path.GetFileName(Path) + ShortcutFile.Extension);
			try
			{
				using (FavoritesTree favorites = new FavoritesTree())
				{
					favorites.CreateControl();
					favorites.AddPath(Path);
				}
				Assert.Equal(Path, ShortcutFile.Open(shortcut).TargetPath);

				using (FavoritesTree favorites = new FavoritesTree())
				{
					List<string> opened = null;
					favorites.OpenFolders += (s, e) => opened = e.Folders;
					favorites.CreateControl();
					TreeListNode root = _Tree(favorites).TreeList.Nodes[0];
					TreeListNode node = root.Nodes.Single(n => n.Text == System.IO.Path.GetFileName(Path));

					_Tree(favorites).TreeList.FocusedNode = node;

					Assert.Equal(new[] { Path }, opened);
				}
			}
			finally
			{
				System.IO.File.Delete(shortcut);
			}
		}
	}
}

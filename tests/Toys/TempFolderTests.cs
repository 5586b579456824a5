/*
 * CleanUp deletes a folder made by CreateFolder but leaves a folder outside its root, here the
 * test class's own folder, alone.
 */
using System.IO;
using Xunit;
using Zaltenor.Toys;

namespace Zaltenor.Tests.Toys
{
	public class TempFolderTests : TestFolder
	{
		[Fact]
		public void CleanUp_RemovesOnlyFoldersUnderItsRoot()
		{
			string a = TempFolder.CreateFolder();
			string b = TempFolder.CreateFolder();
			System.IO.File.WriteAllText(System.IO.Path.Combine(a, "x.txt"), "x");

			TempFolder.CleanUp(a);
			TempFolder.CleanUp(Path);

			Assert.False(Directory.Exists(a));
			Assert.True(Directory.Exists(b));
			Assert.True(Directory.Exists(Path));
			// Removes the second folder so that it does not remain after the test.
			TempFolder.CleanUp(b);
		}
	}
}

/*
 * Checks that DragAndDrop.ParseFiles keeps the existing mail file and folder from a drop and
 * leaves out the text file and the missing file, whether the names come as a string[] or a
 * file-drop list.
 */
using System.Collections.Specialized;
using System.IO;
using System.Windows.Forms;
using Xunit;
using Zaltenor.Mail;

namespace Zaltenor.Tests.Mail
{
	/// <summary>Files dropped on the mail list: which of them the list opens.</summary>
	public class DragAndDropTests : TestFolder
	{
		[Fact]
		public void ParseFiles_KeepsMailFilesAndFolders_AsAnotherProgramOrThisOneDropsThem()
		{
			System.IO.File.WriteAllText(File("a.eml"), "Subject: A\r\n\r\nx");
			System.IO.File.WriteAllText(File("notes.txt"), "x");
			Directory.CreateDirectory(File("sub"));
			// gone.eml is never written, so it is left out despite its mail extension.
			string[] dropped = { File("a.eml"), File("notes.txt"), File("sub"), File("gone.eml") };
			string[] expected = { File("a.eml"), File("sub") };

			// A drop from another program holds a string[].
			Assert.Equal(expected, DragAndDrop.ParseFiles(new DataObject(DataFormats.FileDrop, dropped)));

			// The same names set as a file-drop list, the way this program drops them, must give
			// the same result.
			var list = new StringCollection();
			list.AddRange(dropped);
			var data = new DataObject();
			data.SetFileDropList(list);
			Assert.Equal(expected, DragAndDrop.ParseFiles(data));

			// Text holding a file name is not a file drop, so nothing is kept.
			Assert.Empty(DragAndDrop.ParseFiles(new DataObject(DataFormats.Text, "a.eml")));
		}
	}
}

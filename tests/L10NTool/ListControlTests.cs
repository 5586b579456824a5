/*
 * Tests the L10NTool language files and ListControl: a Localization round trip through Save and
 * Load, and a ListControl loaded with a source and a target file, then exported, filtered,
 * imported and saved. WriteLang's "key:value" arguments give the entries of each file.
 */
using System.IO;
using System.Linq;
using L10NTool;
using Xunit;

namespace Zaltenor.Tests.L10NTool
{
	public class ListControlTests : TestFolder
	{
		[Fact]
		public void SaveThenLoad_KeepsLineBreaksAndBackslashes()
		{
			var loc = new Localization();
			loc.Dictionary["Multi"] = "line one\nline two";
			loc.Dictionary["Path"] = @"C:\temp\new";
			loc.Save(File("out.lng"));

			var back = new Localization();
			back.Load(File("out.lng"));

			Assert.True(back.IsEqual(loc));
			// One line an entry: the escaped line break does not split the value.
			Assert.Equal(2, System.IO.File.ReadAllLines(File("out.lng")).Length);
		}

		/// <summary>
		/// A key counts as untranslated when the target lacks it or keeps the source text
		/// unchanged, as B does. E, whose source value is empty, is left out. Exported values are
		/// the source texts.
		/// </summary>
		[Fact]
		public void Export_WritesOnlyUntranslatedKeysWithSourceText()
		{
			var list = new ListControl();
			list.LoadLoc(WriteLang("en.lng", "A:Apple", "B:Banana", "C:Cherry", "E:"),
				WriteLang("de.lng", "A:Apfel", "B:Banana"));

			list.Export(File("todo.lng"));

			var todo = new Localization();
			todo.Load(File("todo.lng"));
			Assert.Equal(new[] { "B", "C" }, todo.Dictionary.Keys);
			Assert.Equal("Cherry", todo.Dictionary["C"]);
		}

		[Fact]
		public void ShowTranslatedOff_ListsOnlyUntranslatedRows()
		{
			var list = new ListControl();
			list.LoadLoc(WriteLang("en.lng", "A:Apple", "B:Banana", "C:Cherry"), WriteLang("de.lng", "A:Apfel"));
			var view = (System.Windows.Forms.ListView)list.Controls["listView1"];

			// Turning ShowTranslated off hides A, whose target differs from its source.
			list.ShowTranslated = false;
			Assert.Equal(new[] { "B", "C" }, view.Items.Cast<System.Windows.Forms.ListViewItem>().Select(i => i.Text));

			list.ShowTranslated = true;
			Assert.Equal(3, view.Items.Count);
		}

		[Fact]
		public void Import_IgnoresKeysTheSourceLacks_AndChangedFollowsSave()
		{
			var list = new ListControl();
			list.LoadLoc(WriteLang("en.lng", "A:Apple", "B:Banana"), WriteLang("de.lng", "A:Apfel"));
			Assert.False(list.Changed);

			// Z is absent from the source, so importing must drop it.
			list.Import(WriteLang("in.lng", "B:Banane", "Z:Zebra"));

			Assert.Equal("Banane", list.Target.Dictionary["B"]);
			Assert.False(list.Target.Dictionary.ContainsKey("Z"));
			Assert.True(list.Changed);

			// SaveLoc writes the target back to de.lng and clears Changed.
			list.SaveLoc();
			Assert.False(list.Changed);
			var saved = new Localization();
			saved.Load(File("de.lng"));
			Assert.Equal("Banane", saved.Dictionary["B"]);
		}
	}
}

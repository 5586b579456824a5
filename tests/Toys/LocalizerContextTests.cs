/*
 * SampleLocalizer's public static strings are the values that a loaded language file overrides.
 * The file is written with the translation tool's Localization class into SourceFolder, keyed by
 * full type name plus field name.
 */
using L10NTool;
using Xunit;
using Zaltenor.Toys;

namespace Zaltenor.Tests.Toys
{
	public static class SampleLocalizer
	{
		public static string Greeting = "Hello";
		public static string Farewell = "Bye";
	}

	public class LocalizerContextTests : TestFolder
	{
		[Fact]
		public void LoadLanguage_OverridesNamedFieldsFromToolFile_AndEmptyNameRestoresEnglish()
		{
			LocalizerContext.AddLocalizer(typeof(SampleLocalizer));
			LocalizerContext.SourceFolder = Path;

			// Written as the translation tool writes it.
			var de = new Localization();
			de.Dictionary["Zaltenor.Tests.Toys.SampleLocalizer.Greeting"] = "Hallo\nWelt";
			// A key with no matching field is ignored, and Farewell, which is absent from the
			// file, keeps its English value.
			de.Dictionary["Zaltenor.Tests.Toys.SampleLocalizer.Unknown"] = "x";
			de.Save(File("Deutsch" + LocalizerContext.FileExtension));

			int updates = 0;
			System.EventHandler onUpdate = (s, e) => updates++;
			LocalizerContext.EventUpdate += onUpdate;
			try
			{
				LocalizerContext.LoadLanguage("Deutsch");
				Assert.Equal("Hallo\nWelt", SampleLocalizer.Greeting);
				Assert.Equal("Bye", SampleLocalizer.Farewell);

				// An empty language name puts the English values back. Each load raises
				// EventUpdate once, which makes two updates in all.
				LocalizerContext.LoadLanguage("");
				Assert.Equal("Hello", SampleLocalizer.Greeting);
				Assert.Equal(2, updates);
			}
			finally
			{
				LocalizerContext.EventUpdate -= onUpdate;
			}
		}
	}
}

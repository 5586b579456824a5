namespace Zaltenor.SmartFormats
{
	/// <summary>
	/// Texts of the conversion engine; a language file overrides these English defaults.
	/// </summary>
	public static class Localizer
	{
		public static string Error_FileNotFound = "File not found: {0}";
		public static string Error_NoData = "No data to convert";
		public static string Error_NoConverter = "No conversion from {0} to {1}";
		public static string Error_ZipNoFolder = "The folder to pack into the ZIP file does not exist: {0}";
	}
}

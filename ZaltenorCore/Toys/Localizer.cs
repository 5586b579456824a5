namespace Zaltenor.Toys
{
	/// <summary>Texts of the Toys part (English; a language file replaces them, see LocalizerContext).</summary>
	public static class Localizer
	{
		public static string Ok = "OK";
		public static string Cancel = "Cancel";
		public static string Apply = "Apply";
		public static string Close = "Close";
		public static string Enter = "Enter";
	}
}

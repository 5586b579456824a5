namespace Zaltenor.Forms
{
	/// <summary>Texts of the Forms part (English; a language file replaces them, see LocalizerContext).</summary>
	public static class Localizer
	{
		public static string Progress_Time = "Elapsed: {0}   Remaining: {1}";
		public static string Progress_Canceling = "Canceling...";
		public static string Wait_Caption = "Please wait...";
		public static string Tree_Home = "Home";
		public static string Tree_FileSystem = "File System";
		public static string Tree_Refresh = "Refresh";
		public static string Tree_Enumerate = "Show messages";
		public static string Tree_Recursive = "Include subfolders";
		public static string Tree_AddToFavorites = "Add to favorites";
	}
}

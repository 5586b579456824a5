using System;

namespace Zaltenor.SmartFormats
{
	/// <summary>
	/// Gives the one name a format goes by for each of its extensions or names.
	/// </summary>
	public static class ExtAlias
	{
		private static readonly string[,] _aliases =
		{
			{ "htm", "html" }, { "xhtml", "html" }, { "mhtml", "mht" }, { "text", "txt" },
			{ "jpeg", "jpg" }, { "jpe", "jpg" }, { "tif", "tiff" },
		};

		public static string GetExt(string ext)
		{
			if (string.IsNullOrEmpty(ext))
				return string.Empty;
			ext = ext.Trim().TrimStart('.').ToLowerInvariant();
			for (int i = 0; i < _aliases.GetLength(0); i++)
			{
				if (ext == _aliases[i, 0])
					return _aliases[i, 1];
			}
			return ext;
		}
	}
}

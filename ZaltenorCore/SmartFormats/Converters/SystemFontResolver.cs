using System;
using System.Collections.Generic;
using System.IO;
using PdfSharp.Fonts;

namespace Zaltenor.SmartFormats.Converters
{
	/// <summary>
	/// Gives PDFsharp the TrueType fonts of the system (/usr/share/fonts, ~/.fonts, the Windows
	/// fonts folder). A family is matched by file name ("DejaVu Sans" bold: DejaVuSans-Bold.ttf);
	/// a family without a file falls back to the first default family found, and a missing style
	/// is simulated.
	/// </summary>
	internal class SystemFontResolver : IFontResolver
	{
		private static readonly object _lock = new object();
		private static bool _installed;

		private static readonly string[] _defaultFamilies = { "DejaVuSans", "LiberationSans", "NotoSans", "FreeSans", "Arial" };
		private static readonly string[][] _styleSuffixes =
		{
			new string[] { "", "-regular", "regular", "-book", "-roman" },
			new string[] { "-bold", "bold", "bd" },
			new string[] { "-oblique", "-italic", "italic", "i" },
			new string[] { "-boldoblique", "-bolditalic", "bolditalic", "bi", "z" },
		};

		private readonly Dictionary<string, string> _files = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		/// <summary>
		/// Sets the resolver once, before PDFsharp first uses a font, if fonts were found.
		/// </summary>
		public static void Install()
		{
			lock (_lock)
			{
				if (_installed)
					return;
				_installed = true;
				SystemFontResolver resolver = new SystemFontResolver();
				if (GlobalFontSettings.FontResolver == null && resolver._files.Count > 0)
					GlobalFontSettings.FontResolver = resolver;
			}
		}

		private SystemFontResolver()
		{
			string[] dirs =
			{
				"/usr/share/fonts", "/usr/local/share/fonts",
				Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), ".fonts"),
				Environment.GetFolderPath(Environment.SpecialFolder.Fonts),
			};
			foreach (string dir in dirs)
			{
				if (string.IsNullOrEmpty(dir) || !Directory.Exists(dir))
					continue;
				foreach (string file in Directory.GetFiles(dir, "*.ttf", SearchOption.AllDirectories))
				{
					string key = _Key(Path.GetFileNameWithoutExtension(file));
					if (!this._files.ContainsKey(key))
						this._files.Add(key, file);
				}
			}
		}

		public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
		{
			FontResolverInfo info = this._Resolve(_Key(familyName), isBold, isItalic);
			foreach (string family in _defaultFamilies)
			{
				if (info != null)
					break;
				info = this._Resolve(_Key(family), isBold, isItalic);
			}
			return info;
		}

		public byte[] GetFont(string faceName)
		{
			string file;
			return this._files.TryGetValue(faceName, out file) ? File.ReadAllBytes(file) : null;
		}

		private FontResolverInfo _Resolve(string family, bool bold, bool italic)
		{
			// The style asked for first, then the nearer ones with what is missing simulated.
			int[] order = bold && italic ? new int[] { 3, 1, 2, 0 } : bold ? new int[] { 1, 0 } : italic ? new int[] { 2, 0 } : new int[] { 0 };
			foreach (int style in order)
			{
				foreach (string suffix in _styleSuffixes[style])
				{
					if (this._files.ContainsKey(family + suffix))
						return new FontResolverInfo(family + suffix, bold && (style & 1) == 0, italic && (style & 2) == 0);
				}
			}
			return null;
		}

		private static string _Key(string name)
		{
			return (name ?? string.Empty).Replace(" ", string.Empty).ToLowerInvariant();
		}
	}
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

namespace Zaltenor.Toys
{
	/// <summary>
	/// Language files hold one "key:value" a line (UTF-16). A value keeps its line breaks and
	/// backslashes through EscapeLine on save and UnescapeLine on load.
	/// Each part registers its static Localizer class (public static string fields holding the
	/// English texts) with AddLocalizer. LoadLanguage(name) reads SourceFolder\&lt;name&gt;.lng, whose
	/// keys are "&lt;full type name&gt;.&lt;field&gt;" (e.g. "Zaltenor.Toys.Localizer.Cancel"), and sets
	/// the fields it names; the others keep English.
	/// </summary>
	public static class LocalizerContext
	{
		public const string FileExtension = ".lng";

		private static readonly Dictionary<string, FieldInfo> _fields = new Dictionary<string, FieldInfo>();
		private static readonly Dictionary<FieldInfo, string> _english = new Dictionary<FieldInfo, string>();

		/// <summary>The folder of the language files.</summary>
		public static string SourceFolder { get; set; }

		/// <summary>Raised after LoadLanguage, so open windows can take the new texts.</summary>
		public static event EventHandler EventUpdate;

		/// <summary>Registers the public static string fields of a Localizer class; their values now are the English texts.</summary>
		public static void AddLocalizer(Type localizer)
		{
			foreach (FieldInfo field in localizer.GetFields(BindingFlags.Public | BindingFlags.Static))
			{
				if (field.FieldType != typeof(string) || field.IsLiteral || field.IsInitOnly)
					continue;
				string key = localizer.FullName + "." + field.Name;
				if (_fields.ContainsKey(key))
					continue;
				_fields.Add(key, field);
				_english.Add(field, (string)field.GetValue(null));
			}
		}

		/// <summary>
		/// Sets every registered field to English, then to the text the language file of that name
		/// gives it (first occurrence of a key wins, unknown keys are ignored). An empty name or a
		/// missing file leaves English. Raises EventUpdate.
		/// </summary>
		public static void LoadLanguage(string name)
		{
			foreach (KeyValuePair<FieldInfo, string> pair in _english)
				pair.Key.SetValue(null, pair.Value);

			string file = string.IsNullOrEmpty(name) ? null : Path.Combine(SourceFolder ?? string.Empty, name + FileExtension);
			if (file != null && File.Exists(file))
			{
				var seen = new HashSet<string>();
				foreach (string line in File.ReadAllLines(file, Encoding.Unicode))
				{
					int colon = line.IndexOf(':');
					FieldInfo field;
					if (colon < 0 || !seen.Add(line.Substring(0, colon)) || !_fields.TryGetValue(line.Substring(0, colon), out field))
						continue;
					field.SetValue(null, UnescapeLine(line.Substring(colon + 1)));
				}
			}
			else if (file != null)
				Tracer.TraceLine("Language file not found: " + file);

			EventUpdate?.Invoke(null, EventArgs.Empty);
		}

		public static string EscapeLine(string line)
		{
			if (line == null)
				return string.Empty;

			var sb = new StringBuilder(line.Length);
			foreach (char c in line)
			{
				switch (c)
				{
					case '\\': sb.Append(@"\\"); break;
					case '\n': sb.Append(@"\n"); break;
					case '\r': sb.Append(@"\r"); break;
					case '\t': sb.Append(@"\t"); break;
					default: sb.Append(c); break;
				}
			}
			return sb.ToString();
		}

		public static string UnescapeLine(string line)
		{
			if (line == null)
				return string.Empty;

			var sb = new StringBuilder(line.Length);
			for (int i = 0; i < line.Length; i++)
			{
				char c = line[i];
				if (c == '\\' && i + 1 < line.Length)
				{
					char n = line[++i];
					switch (n)
					{
						case 'n': sb.Append('\n'); break;
						case 'r': sb.Append('\r'); break;
						case 't': sb.Append('\t'); break;
						case '\\': sb.Append('\\'); break;
						default: sb.Append('\\').Append(n); break;
					}
				}
				else
					sb.Append(c);
			}
			return sb.ToString();
		}
	}
}

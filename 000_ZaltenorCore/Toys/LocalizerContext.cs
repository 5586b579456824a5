using System;
using System.Text;

namespace Zaltenor.Toys
{
	/// <summary>
	/// Language files hold one "key:value" a line (UTF-16). A value keeps its line breaks and
	/// backslashes through EscapeLine on save and UnescapeLine on load.
	/// </summary>
	public static class LocalizerContext
	{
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

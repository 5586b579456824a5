using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace Zaltenor.Mail
{
	/// <summary>
	/// Plain text of an RTF body, for messages that have no plain-text body (an HTML body's text
	/// comes from SmartFormats' Html2Txt).
	/// </summary>
	internal static class BodyConverter
	{
		/// <summary>
		/// Groups: 1 control word, 2 its numeric parameter, 3 hex byte, 4 control symbol, 5 brace,
		/// 6 any other character; bare line breaks match no group and are dropped.
		/// </summary>
		private static readonly Regex _RtfToken = new Regex(@"\\([a-z]{1,32})(-?\d{1,10})?[ ]?|\\'([0-9a-f]{2})|\\([^a-z])|([{}])|[\r\n]+|(.)",
			RegexOptions.IgnoreCase | RegexOptions.Singleline);

		// Groups that hold no text of the document.
		private static readonly HashSet<string> _RtfHidden = new HashSet<string>
		{
			"fonttbl", "colortbl", "stylesheet", "info", "pict", "object", "fldinst", "header", "footer",
			"headerl", "headerr", "footerl", "footerr", "themedata", "colorschememapping", "latentstyles",
			"datastore", "listtable", "listoverridetable", "rsidtbl", "generator", "xmlnstbl"
		};

		/// <summary>The text of an RTF document.</summary>
		public static string RtfToText(string rtf)
		{
			if (string.IsNullOrEmpty(rtf))
				return string.Empty;

			// \'hh escapes are decoded as single Windows-1252 bytes.
			Encoding ansi = Encoding.GetEncoding(1252);
			var sb = new StringBuilder();
			var stack = new Stack<bool>();
			bool hidden = false;
			int ucSkip = 1, skip = 0;
			foreach (Match m in _RtfToken.Matches(rtf))
			{
				string word = m.Groups[1].Value, arg = m.Groups[2].Value, hex = m.Groups[3].Value;
				string symbol = m.Groups[4].Value, brace = m.Groups[5].Value, text = m.Groups[6].Value;
				if (brace.Length > 0)
				{
					// A brace, symbol or control word ends any pending fallback skip.
					skip = 0;
					if (brace == "{")
						stack.Push(hidden);
					else
						hidden = stack.Count > 0 && stack.Pop();
				}
				else if (symbol.Length > 0)
				{
					skip = 0;
					if (symbol == "*")
						hidden = true;
					else if (!hidden && (symbol == "{" || symbol == "}" || symbol == "\\"))
						sb.Append(symbol);
					else if (!hidden && symbol == "~")
						sb.Append(' ');
				}
				else if (word.Length > 0)
				{
					skip = 0;
					if (_RtfHidden.Contains(word))
						hidden = true;
					else if (hidden)
						continue;
					else if (word == "par" || word == "line" || word == "row")
						sb.Append("\r\n");
					else if (word == "tab" || word == "cell")
						sb.Append('\t');
					else if (word == "uc" && arg.Length > 0)
						ucSkip = int.Parse(arg);
					else if (word == "u" && arg.Length > 0)
					{
						int c = int.Parse(arg);
						sb.Append((char)(c < 0 ? c + 65536 : c));
						skip = ucSkip;
					}
				}
				else if (hex.Length > 0)
				{
					if (skip > 0)
						skip--;
					else if (!hidden)
						sb.Append(ansi.GetString(new[] { System.Convert.ToByte(hex, 16) }));
				}
				else if (text.Length > 0)
				{
					if (skip > 0)
						skip--;
					else if (!hidden)
						sb.Append(text);
				}
			}
			// Trim drops leading and trailing breaks left by \par.
			return sb.ToString().Trim();
		}
	}
}

using System.Text.RegularExpressions;

namespace Zaltenor.Export
{
	/// <summary>
	/// Reads the tags of file naming templates: &lt;Name Modifier="value"&gt;, e.g.
	/// &lt;Sent Modifier="Date"&gt; or &lt;Subject&gt;.
	/// </summary>
	internal static class TagHelper
	{
		private static readonly Regex _tag = new Regex(
			@"^<\s*(?<name>[^\s>]*)(?:\s+Modifier\s*=\s*(?:""(?<mod>[^""]*)""|'(?<mod>[^']*)'))?",
			RegexOptions.IgnoreCase);

		/// <summary>The tag's name; empty for an empty tag.</summary>
		public static string GetTagName(string tag)
		{
			return _tag.Match(tag).Groups["name"].Value;
		}

		/// <summary>The Modifier attribute's value; empty when the tag has none.</summary>
		public static string GetTagModifier(string tag)
		{
			return _tag.Match(tag).Groups["mod"].Value;
		}
	}
}

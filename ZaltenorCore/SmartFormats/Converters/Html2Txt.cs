using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using MimeKit.Text;
using Zaltenor.Toys;

namespace Zaltenor.SmartFormats.Converters
{
	/// <summary>
	/// HTML to plain text: the text of the body with its entities decoded, a line break for each
	/// break or block element, a tab between table cells; head, script and style are dropped.
	/// </summary>
	public class Html2Txt : IConverter
	{
		private PropertyStorage _properties = new PropertyStorage();

		public PropertyStorage Properties
		{
			get { return this._properties; }
			set { this._properties = value ?? new PropertyStorage(); }
		}

		public void Dispose() {}

		public IConvData Convert(IConvData data)
		{
			return ConvData.CreateFromText(this.Convert(ConvData.Of(data).GetText()));
		}

		public string Convert(string html)
		{
			if (string.IsNullOrEmpty(html))
				return string.Empty;

			StringBuilder sb = new StringBuilder(html.Length / 2);
			int skip = 0, pre = 0;
			HtmlTokenizer tokenizer = new HtmlTokenizer(new StringReader(html.Replace("\r\n", "\n")));
			HtmlToken token;
			while (tokenizer.ReadNextToken(out token))
			{
				if (token.Kind == HtmlTokenKind.Data)
				{
					if (skip > 0)
						continue;
					string text = ((HtmlDataToken) token).Data;
					if (pre == 0)
					{
						text = Regex.Replace(text, @"\s+", " ");
						if (sb.Length == 0 || sb[sb.Length - 1] == '\n' || sb[sb.Length - 1] == ' ' || sb[sb.Length - 1] == '\t')
							text = text.TrimStart(' ');
					}
					sb.Append(text);
				}
				else if (token.Kind == HtmlTokenKind.Tag)
				{
					HtmlTagToken tag = (HtmlTagToken) token;
					switch (tag.Id)
					{
						case HtmlTagId.Head:
						case HtmlTagId.Script:
						case HtmlTagId.Style:
						case HtmlTagId.Title:
							if (!tag.IsEmptyElement)
								skip = Math.Max(0, skip + (tag.IsEndTag ? -1 : 1));
							break;
						case HtmlTagId.Body:
							// The end tag of head may be left out; the body ends it.
							if (!tag.IsEndTag)
								skip = 0;
							break;
						case HtmlTagId.Pre:
							pre = Math.Max(0, pre + (tag.IsEndTag ? -1 : 1));
							_NewLine(sb);
							break;
						case HtmlTagId.Br:
							sb.Append('\n');
							break;
						case HtmlTagId.TD:
						case HtmlTagId.TH:
							if (tag.IsEndTag)
								sb.Append('\t');
							break;
						case HtmlTagId.P:
						case HtmlTagId.Div:
						case HtmlTagId.TR:
						case HtmlTagId.LI:
						case HtmlTagId.HR:
						case HtmlTagId.Table:
						case HtmlTagId.BlockQuote:
						case HtmlTagId.UL:
						case HtmlTagId.OL:
						case HtmlTagId.DL:
						case HtmlTagId.DT:
						case HtmlTagId.DD:
						case HtmlTagId.H1:
						case HtmlTagId.H2:
						case HtmlTagId.H3:
						case HtmlTagId.H4:
						case HtmlTagId.H5:
						case HtmlTagId.H6:
						case HtmlTagId.Address:
							_NewLine(sb);
							break;
					}
				}
			}

			// Spaces at line ends and more than one empty line in a row go.
			string result = Regex.Replace(sb.ToString(), @"[ \t]+\n", "\n");
			result = Regex.Replace(result, @"\n{3,}", "\n\n").Trim('\n', ' ', '\t');
			return result.Replace("\n", Environment.NewLine);
		}

		private static void _NewLine(StringBuilder sb)
		{
			if (sb.Length > 0 && sb[sb.Length - 1] != '\n')
				sb.Append('\n');
		}
	}
}

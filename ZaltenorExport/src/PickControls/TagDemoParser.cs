/*
 * Turns a naming pattern with embedded tags into a sample preview by replacing each angle-bracket
 * tag with a fixed example value. Parse finds each tag and hands it to TagToText. TagToText uses
 * TagHelper to split the tag into a name and a modifier, then picks a canned string for that pair.
 * Date tags go through DateToString with a fixed sample date or the current time.
 */
namespace Zaltenor.Export.PickControls
{
	using System;
    
	/// <summary>
	/// Contains Pickcontrols demo string parsing logic.
	/// </summary>
	internal class TagDemoParser
	{
		/// <summary>
		/// Parse a demo text that contains tags embedded.
		/// </summary>
		/// <param name="text">Textstring to demoparse</param>
		/// <returns>Parsed string</returns>
		public static string Parse(string text)
		{
			int opening = -1;
			int closing = -1;
			string currentTag;
			// Each pass searches from the start of the text, and Replace swaps every copy of the
			// tag at once. The loop moves on because the fixed sample values contain no '<'.
			while ((opening = text.IndexOf('<')) != -1)
			{
				closing = text.IndexOf('>', opening);
				if (closing != -1)
				{	// found
					currentTag = text.Substring(opening, closing - opening + 1);
					text = text.Replace(currentTag, TagToText(currentTag));
				}
				else
				{
					// A '<' with no later '>' stops parsing, and the rest of the text is returned
					// unchanged.
					break;
				}
			}
			return text;
		}

		/// <summary>
		/// Convert tagstring to a demo string.
		/// </summary>
		/// <param name="tag">Tagstring</param>
		/// <returns>Demo string</returns>
		/// <example><code>TagToText("&lt;Subject Modifier=&quot;&quot;&gt;")</code> returns 'subject'.</example>
		public static string TagToText(string tag)
		{
			string name = TagHelper.GetTagName(tag);
			string modifier = TagHelper.GetTagModifier(tag);
			
			// Unknown names or modifiers fall through to this empty string, so such tags vanish
			// from the preview.
			string result = string.Empty;

			if (name == Const.From)
			{
				if (modifier == Const.Name)
				{
					result = "From Name";
				}
				else if (modifier == Const.Email)
				{
					result = "from@out.net";
				}
				else if (modifier == Const.NameEmail)
				{
					result = "From Name[from@out.net]";
				}
			}
			else if (name == Const.Increment)
			{
				// Increment shows its modifier text as the counter sample.
				result = modifier;
			}
			else if (name == Const.Sent)
			{
				// Fixed sample date: with modifier YYYY this gives "1980", and with Time it gives
				// "080112".
				result = DateToString(new DateTime(1980, 06, 11, 08, 01, 12), modifier);
			}
			else if (name == Const.Received)
			{
				result = DateToString(new DateTime(2004, 11, 02, 19, 36, 01), modifier);
			}
			else if (name == Const.Exported)
			{
				// Exported uses the current time, so its preview differs between calls.
				result = DateToString(DateTime.Now, modifier);
			}
			else if (name == Const.Subject)
			{
				result = "subject";
			}
			else if (name == Const.Importance)
			{
				result = "high";
			}
			else if (name == Const.To)
			{
				if (modifier == Const.TO)
				{
					result = "to@in.com";
				}
				else if (modifier == Const.CC)
				{
					result = "cc@in.com";
				}
				else if (modifier == Const.BCC)
				{
					result = "bcc@in.com";
				}
			}
			else if (name == Const.Internal)
			{
				if (modifier == Const.AsFolder)
				{
					result = "Inbox/Msg";
				}
				else if (modifier == Const.AsFile)
				{
					result = "Inbox_Msg";
				}
			}
			else if (name == Const.Source)
			{
				if (modifier == Const.Filename)
				{
					result = "origfile.eml";
				}
				else if (modifier == Const.Format)
				{
					result = "EML";
				}
			}

			return result;
		}
		/// <summary>
		/// Convert a date/time to a string.
		/// </summary>
		/// <param name="dt">Date to parse</param>
		/// <param name="mod">Modifier</param>
		/// <returns>String value of a date</returns>
		public static string DateToString(DateTime dt, string mod)
		{
			// Comparisons are case-sensitive: "hh" and "mm" mean hour and minute, while "MM" means
			// month. Any other modifier gives an empty string.
			if (mod == "Date")
			{
				return dt.ToString("yyyy-MM-dd", System.Threading.Thread.CurrentThread.CurrentCulture);
			}
			else if (mod == "Time")
			{
				return dt.ToString("HHmmss", System.Threading.Thread.CurrentThread.CurrentCulture);
			}
			else if (mod == "YYYY")
			{
				return dt.ToString("yyyy", System.Threading.Thread.CurrentThread.CurrentCulture);
			}
			else if (mod == "YY")
			{
				return dt.ToString("yy", System.Threading.Thread.CurrentThread.CurrentCulture);
			}
			else if (mod == "MM")
			{
				return dt.ToString("MM", System.Threading.Thread.CurrentThread.CurrentCulture);
			}
			else if (mod == "DD")
			{
				return dt.ToString("dd", System.Threading.Thread.CurrentThread.CurrentCulture);
			}
			else if (mod == "hh")
			{
				// Upper-case HH is the 24-hour form, so the Received sample at 19:36 gives "19".
				return dt.ToString("HH", System.Threading.Thread.CurrentThread.CurrentCulture);
			}
			else if (mod == "mm")
			{
				return dt.ToString("mm", System.Threading.Thread.CurrentThread.CurrentCulture);
			}
			else if (mod == "ss")
			{
				return dt.ToString("ss", System.Threading.Thread.CurrentThread.CurrentCulture);
			}
			else
			{
				return string.Empty;
			}
		}
	}
}

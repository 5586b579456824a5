/*
 * Works out each item's relative output place and where its attachments go, from the profile's
 * method properties. Source naming takes the source file name without extension. Subject and
 * Custom naming expand a tag template through TemplateParser, with Subject using the fixed
 * template "<Subject>". Every place is then normalized to backslashes with invalid characters
 * replaced. Increment tags share named counters that GetIncrementor creates on first use; the
 * caller must call Next between items to advance them.
 */
using System;
using Zaltenor.Mail;
using System.IO;
using Zaltenor.Toys;
using System.Collections.Generic;
using Zaltenor.Export.PickControls;

namespace Zaltenor.Export
{
	internal class GroupingManager : IGroupingManager
	{
		private readonly ExportProfile profile;
		private readonly string template;
		private readonly FileNaming filenaming;
		
		private Dictionary<string, Incrementor> incs = new Dictionary<string,Incrementor>();
		
		public GroupingManager(ExportProfile profile)
		{
			this.profile = profile;
			this.template = profile.MethodProperties.GetPropertyValue("PickString");
			
			// upconvert to enum value
			this.filenaming = FileNaming.Source;
			string fn = profile.MethodProperties.GetPropertyValue("FileNaming");
			if (fn == "Custom")
				this.filenaming = FileNaming.Custom;
			else if (fn == "Subject")
				this.filenaming = FileNaming.Subject;
		}

		public string GetPlaceForItem(MailItem item)
		{
			string place = string.Empty;
			if (this.filenaming == FileNaming.Custom)
			{
				TemplateParser tp = new TemplateParser(item, this);
				place = tp.Parse(this.template);
			}
			else if (this.filenaming == FileNaming.Subject)
			{
				TemplateParser tp = new TemplateParser(item, this);
				place = tp.Parse("<Subject>");
			}
			else
			{
				place = Path.GetFileNameWithoutExtension(item.Header.SourcePath);
			}
			place = this.CheckPlace(place);
			return place;
		}

		/// <summary>
		/// InSameFolder keeps a place ending in '\' and otherwise takes its containing folder, so
		/// out\a\msg gives out\a. InSubFolder swaps any extension, so out\msg.eml gives
		/// out\msg.attachments. Embed and ConvertInclude ignore the place and use a new temp
		/// folder. Any other policy returns the place unchanged.
		/// </summary>
		public string GetPlaceForAttachments(string place)
		{
			if (this.profile.AttachmentPolicy == ExportAttachmentAction.InSameFolder)
			{
				if (place[place.Length - 1] != '\\')
					place = Path.GetDirectoryName(place);
			}
			else if (this.profile.AttachmentPolicy == ExportAttachmentAction.InSubFolder)
			{
				place = Path.ChangeExtension(place, ".attachments");
			}
			else if (this.profile.AttachmentPolicy == ExportAttachmentAction.Embed 
				|| this.profile.AttachmentPolicy == ExportAttachmentAction.ConvertInclude)
			{
				place = TempFolder.CreateFolder();
			}

			return place;
		}

		public void Next()
		{
			// Every counter steps once per item, whether or not the current template used it.
			foreach (Incrementor inc in this.incs.Values)
			{
				inc.PlusPlus();
			}
		}

		#region Utility methods (not internal API)
		/// <summary>
		/// Slashes become backslashes, leading separators are dropped and invalid path characters
		/// become '_', so "/a/b" gives "a\b". The backslash is not an invalid path character, so
		/// folders survive.
		/// </summary>
		private string CheckPlace(string place)
		{
			// make all slashes backward
			place = place.Replace('/', '\\');

			// delete all starting slashes
			place = place.TrimStart('\\');
						
			char[] invalids = Path.GetInvalidPathChars();
			char[] chars = place.ToCharArray();
			int idx = 0;
			int count = 0;
			while ((idx = place.IndexOfAny(invalids, idx)) != -1)
			{
				chars[idx] = '_';
				idx++;
				count++;
			}
			if (count > 0)
				place = new string(chars);
			
			return place;

		}
		#endregion Utility methods (not internal API)

		#region Incrementor
		public class Incrementor
		{
			public Incrementor(string modifier)
			{
				// The modifier text is also the starting value, so modifier "001" yields "001"
				// until Next makes it "002".
				value = (string) modifier.Clone();
			}

			/// <summary>
			/// The instance itself is advanced and returned, so every holder of it sees the new
			/// value.
			/// </summary>
			public static Incrementor operator ++ (Incrementor inc)
			{
				inc.PlusPlus();
				return inc;
			}

			string value = string.Empty;
			public void PlusPlus()
			{
				this.value = Incrementor.IncrementString(value);
			}

			public string Value
			{
				get { return value; }
			}

			/// <summary>
			/// Digits and letters (each letter within its case) roll over with a carry to the left,
			/// and other characters are skipped, e.g. "009" gives "010", "A9Z" gives "B0A" and "az"
			/// gives "ba". Full overflow wraps
			/// without growing, e.g. "99" gives "00". Null or empty input is returned unchanged.
			/// </summary>
			public static string IncrementString(string value)
			{
				if (!String.IsNullOrEmpty(value))
				{
					char[] arr = value.ToCharArray();
					// A skipped character passes the carry on, so "9-9" gives "0-0" and "1-9"
					// gives "2-0".
					for (int i = arr.Length - 1; i >= 0; i--)
					{
						if (char.IsDigit(arr[i]))
						{
							arr[i]++;
							if (arr[i] <= '9')
								break;
							else
								arr[i] = '0';
						}
						else if (char.IsLetter(arr[i]))
						{
							bool lower = char.IsLower(arr[i]);
							arr[i]++;
							if (lower)
							{
								if (arr[i] <= 'z')
									break;
								else
									arr[i] = 'a';
							}
							else
							{
								if (arr[i] <= 'Z')
									break;
								else
									arr[i] = 'A';
							}
						}
					}
					value = new string(arr);
				}
				return value;
			}
		}
		#endregion // Incrementor
		
		#region GroupingManager.TemplateParser class
		internal class TemplateParser
		{
			readonly MailItem item;
			GroupingManager manager;

			public TemplateParser(MailItem item, GroupingManager manager)
			{
				this.item = item;
				this.manager = manager;
			}

			/// <summary>
			/// Each pass takes the first '&lt;' and the next '&gt;' after it, and replaces every
			/// copy of that tag at once. Scanning stops at a '&lt;' with no closing '&gt;'.
			/// </summary>
			public string Parse(string template)
			{
				int start = -1;
				int end = -1;

				while( (start = template.IndexOf('<')) != -1)
				{
					end = template.IndexOf('>', start);
					if (end != -1)
					{
						string tag = template.Substring(start, end - start + 1);
						template = template.Replace(tag, this.TagToText(tag));
					}
					else
						break;
				}
				return template;
			}
			
			/// <summary>
			/// An unknown tag name or modifier gives empty text. The result is cut to 50
			/// characters, then invalid characters become '_', for example a subject "Re: a/b"
			/// gives "Re_ a_b". Only Internal:AsFolder is checked against path characters, so its
			/// backslashes stay as folder separators.
			/// </summary>
			private string TagToText(string tag)
			{
				bool isPath = false;
				string name = TagHelper.GetTagName(tag);
				string modifier = TagHelper.GetTagModifier(tag);
				string ret = string.Empty;
				
				switch (name)
				{
					case "From":
						switch (modifier)
						{
							case "Name":
								ret = item.Header.From.Name;
								break;
							
							case "Email":
								ret = item.Header.From.Address;
								break;
							
							case "Name[Email]":
								ret = item.Header.From.Name;
								if (!String.IsNullOrEmpty(item.Header.From.Address))
									ret += "[" + item.Header.From.Address + "]";
								break;
						}
						break;

					case "To":
						ret = item.Header.To.PackToString();
						// Each "; " between recipients becomes '+', so "a@x; b@y" gives "a@x+b@y".
						ret = ret.Replace("; ", "+");
						ret = ret.Replace(',', '_');
						break;
					
					case "Subject":
						ret = item.Header.Subject;
						break;

					case "Increment":
						if (this.manager != null)
							ret = this.manager.GetIncrementor(modifier).Value;
						break;

					case "Sent":
						if (item.Header.HasSubmitTime)
							ret = TagDemoParser.DateToString(item.Header.SubmitTime, modifier);
						break;

					case "Received":
						if (item.Header.HasDeliveryTime)
							ret = TagDemoParser.DateToString(item.Header.DeliveryTime, modifier);
						break;

					case "Exported":
						// The local clock at expansion time is used, so items exported in one run
						// can differ.
						ret = TagDemoParser.DateToString(DateTime.Now, modifier);
						break;

					case "Internal":
						if (modifier == "AsFolder")
						{
							ret = item.Header.InternalPath;
							ret = ReplaceSymbols(ret, new char[] { '/' }, '\\');
							// An internal path of "/Inbox/Sub" becomes "\Inbox\Sub"; the root
							// alone becomes empty so the item stays at top level.
							if (ret == @"\")
								ret = string.Empty;

							isPath = true;
						}
						else if (modifier == "AsFile")
						{
							// Here "/Inbox/Sub" becomes "_Inbox_Sub", a single name.
							ret = item.Header.InternalPath.Replace('/', '_');
						}
						break;

					case "Source":
						if (modifier == "Filename")
						{
							ret = Path.GetFileName(item.Header.SourcePath);
						}
						else if (modifier == "Format")
						{
							ret = item.Header.SourceFormat.ToString();
						}
						break;

					default:
						break;
				}
				// The cut also applies to folder paths, so a long Internal:AsFolder path may end
				// mid-name.
				if (ret.Length > 50)
					ret = ret.Substring(0, 50);

				List<char> invalids = isPath
					? new List<char>(Path.GetInvalidPathChars())
					: new List<char>(Path.GetInvalidFileNameChars());
				ret = ReplaceSymbols(ret, invalids.ToArray(), '_');

				return ret;
			}

			private static string ReplaceSymbols(string source, char[] invalidChars, char charToReplace)
			{
				char[] chars = source.ToCharArray();
				int idx = 0;
				int count = 0;
				while ((idx = source.IndexOfAny(invalidChars, idx)) != -1)
				{
					chars[idx] = charToReplace;
					idx++;
					count++;
				}
				if (count != 0)
					source = new string(chars);

				return source;
			}
		}
		#endregion GroupingManager.TemplateParser class
		
		/// <summary>
		/// The indexer throws on a missing key, which is caught; a new counter is then created and
		/// stored under that modifier.
		/// </summary>
		public Incrementor GetIncrementor(string modifier)
		{
			Incrementor inc = null;
			try
			{
				inc = this.incs[modifier];
			}
			catch {}
			
			if (inc == null)
			{
				inc = new Incrementor(modifier);
				this.incs.Add(modifier, inc);
			}
			return inc;
		}
	}
}

using System.Collections;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Zaltenor.Mail
{
	/// <summary>
	/// Mails in drag and drop data: the headers and links themselves (for this program), plus the
	/// single mail files as a file drop list (for other programs).
	/// </summary>
	public static class DragAndDrop
	{
		public const string HeaderDropFormat = "Zaltenor.Mail.MailHeaders";
		public const string LinkDropFormat = "Zaltenor.Mail.MailLinks";

		/// <summary>
		/// Puts links into data; when all of them are headers, also under HeaderDropFormat. Files of
		/// single mails go into the file drop list.
		/// </summary>
		public static void Generate(DataObject data, MailLink[] links)
		{
			data.SetData(LinkDropFormat, links.ToArray());
			if (links.All(l => l is MailHeader))
				data.SetData(HeaderDropFormat, links.Cast<MailHeader>().ToArray());

			var files = new StringCollection();
			files.AddRange(links.Where(l => !Helper.IsMailContainer(l.SourceFormat)).Select(l => l.SourcePath).Distinct().ToArray());
			if (files.Count > 0)
				data.SetFileDropList(files);
		}

		/// <summary>The headers in data (none when it holds no headers); dateFormat is not needed for them.</summary>
		public static MailHeader[] ParseHeaders(IDataObject data, string dateFormat)
		{
			return data.GetData(HeaderDropFormat) as MailHeader[] ?? new MailHeader[0];
		}

		/// <summary>The links in data (none when it holds no links); dateFormat is not needed for them.</summary>
		public static MailLink[] ParseLinks(IDataObject data, string dateFormat)
		{
			return data.GetData(LinkDropFormat) as MailLink[] ?? new MailLink[0];
		}

		/// <summary>The dropped files and folders that can be opened: mail files and folders.</summary>
		public static string[] ParseFiles(DataObject data)
		{
			// A drop from another program holds a string[]; Mono's SetFileDropList keeps a StringCollection
			// there, and its GetFileDropList casts to that, so the data is read as either.
			var files = data.GetData(DataFormats.FileDrop) as IEnumerable;
			if (files == null)
				return new string[0];
			return files.Cast<string>()
				.Where(p => Directory.Exists(p) || (Helper.IsMailFile(p) && File.Exists(p)))
				.ToArray();
		}
	}
}

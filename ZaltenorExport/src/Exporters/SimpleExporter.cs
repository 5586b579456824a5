using System;
using System.Collections.Generic;
using System.IO;
using Zaltenor.Mail;

namespace Zaltenor.Export.Exporters
{
	/// <summary>
	/// Exports a mail as it is: a single mail file is copied, a mail of a container is written as
	/// EML. The other exporters derive from it and make their own data in ProcessItem. Init and
	/// Finish frame the export, for exporters that write every mail into one file.
	/// </summary>
	internal class SimpleExporter
	{
		/// <summary>Longest full path a file may have (Windows' MAX_PATH less the final null).</summary>
		internal const int MaxPath = 259;

		public SimpleExporter(ExportProfile profile)
		{
			this.Profile = profile;
		}

		public ExportProfile Profile { get; }

		public virtual void Init(IRepository irep) {}

		/// <summary>The data to store for the mail, or null when nothing is stored per mail.</summary>
		public virtual IExportData ProcessItem(MailItem item)
		{
			return new SimpleExportData(item);
		}

		public virtual void Finish(IRepository irep) {}

		/// <summary>The names of the mail's attachments, separated by "; ".</summary>
		protected string GetAttachmentsAsText(MailItem item)
		{
			List<string> names = new List<string>();
			for (int i = 0; i < item.AttachmentCount; i++)
				names.Add(item.GetAttachmentFileName(i));
			return string.Join("; ", names.ToArray());
		}

		/// <summary>The name with every character a file name cannot hold (and a backslash) made '_'.</summary>
		internal static string SafeFileName(string name)
		{
			char[] invalid = Path.GetInvalidFileNameChars();
			char[] chars = name.ToCharArray();
			for (int i = 0; i < chars.Length; i++)
			{
				if (chars[i] == '\\' || Array.IndexOf(invalid, chars[i]) >= 0)
					chars[i] = '_';
			}
			return new string(chars);
		}

		/// <summary>Throws ExportItemException when the full path is longer than MaxPath.</summary>
		internal static void AssertLongPath(string path)
		{
			if (Path.GetFullPath(path).Length > MaxPath)
				throw new ExportItemException(string.Format(Localizer.Error_PathTooLong, path), false);
		}
	}
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Zaltenor.Mail
{
	/// <summary>
	/// Mail file types by extension, and mail items from headers.
	/// </summary>
	public static class Helper
	{
		// Upper case, without the dot: callers test upper-cased names and bare extensions with them.
		public const string MsgExtension = "MSG";
		public const string EmlExtension = "EML";
		public const string PstExtension = "PST";
		public const string OstExtension = "OST";

		/// <summary>
		/// Format of a file by its extension (a container path counts as its file); NONE for any other file.
		/// </summary>
		public static MailFileFormat GetFileTypeByExtension(string path)
		{
			if (string.IsNullOrEmpty(path))
				return MailFileFormat.NONE;
			if (MailContainerPath.TryParse(path, out MailContainerPath cp))
				path = cp.FilePath;

			string ext;
			try
			{
				ext = Path.GetExtension(path).ToLowerInvariant();
			}
			catch (ArgumentException)
			{
				return MailFileFormat.NONE;
			}

			switch (ext)
			{
				case ".eml": return MailFileFormat.EmlFile;
				case ".msg": return MailFileFormat.MSG;
				case ".mht":
				case ".mhtml": return MailFileFormat.Mht;
				case ".pst": return MailFileFormat.PST;
				case ".ost": return MailFileFormat.OST;
				case ".mbox":
				case ".mbx": return MailFileFormat.Mbox;
				default: return MailFileFormat.NONE;
			}
		}

		/// <summary>
		/// True when path has a mail extension (single mail or container); with mustExist the file
		/// must also exist.
		/// </summary>
		public static bool IsMailFile(string path, bool mustExist = false)
		{
			if (GetFileTypeByExtension(path) == MailFileFormat.NONE)
				return false;
			return !mustExist || File.Exists(path);
		}

		public static bool IsMailContainer(string path)
		{
			return IsMailContainer(GetFileTypeByExtension(path));
		}

		/// <summary>PST, OST and MBOX files hold folders of messages.</summary>
		public static bool IsMailContainer(MailFileFormat format)
		{
			return format == MailFileFormat.PST || format == MailFileFormat.OST || format == MailFileFormat.Mbox;
		}

		/// <summary>EML, MSG and MHT files hold one message.</summary>
		public static bool IsMailButNotContainer(MailFileFormat format)
		{
			return format == MailFileFormat.EmlFile || format == MailFileFormat.MSG || format == MailFileFormat.Mht;
		}

		public static bool IsMHT(IMailItem item)
		{
			return item != null && item.Header.SourceFormat == MailFileFormat.Mht;
		}

		/// <summary>The full message of a header; it is read when first needed.</summary>
		public static IMailItem GetMailFromHeader(MailHeader header)
		{
			return new MailItem(header);
		}

		public static List<IMailItem> GetMailCollectionFromHeaders(IEnumerable<MailHeader> headers)
		{
			return headers.Select(h => (IMailItem)new MailItem(h)).ToList();
		}
	}
}

using System.IO;
using Zaltenor.Mail;

namespace Zaltenor.MailDex.Lib.Readers
{
	/// <summary>
	/// The reader for a mail file, chosen by its extension.
	/// </summary>
	public static class ReaderFactory
	{
		/// <summary>
		/// A reader for a PST/OST (readpst), MBOX, EML, MHT or MSG file; null for any other file.
		/// </summary>
		public static IReader GetReader(string path)
		{
			MailFileFormat format = Helper.GetFileTypeByExtension(path);
			if (format == MailFileFormat.NONE)
				return null;
			if (!File.Exists(path))
				throw new FileNotFoundException("Mail file not found: " + path, path);

			switch (format)
			{
				case MailFileFormat.PST:
				case MailFileFormat.OST:
					return new PstReader(path);
				case MailFileFormat.Mbox:
					return new MboxReader(path);
				default:
					return new MailFileReader(path, format);
			}
		}
	}
}

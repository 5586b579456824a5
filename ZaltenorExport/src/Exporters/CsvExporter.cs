/*
 * Builds one CSV record per mail item, optionally preceded by a header row, and returns it as text
 * data with a .csv extension. CreateCsvLine reads Encoding, Separator and ExportBody from the
 * profile's format properties. Where they are missing it falls back to the caller's encoding, a
 * comma and no body. It hands the chosen encoding back by ref, so a caller writing many lines to
 * one file can open its writer with it.
 */
using System;
using Zaltenor.Mail;
using System.Text;
using Zaltenor.Toys;

namespace Zaltenor.Export.Exporters
{
	internal class CsvExporter : SimpleExporter
	{
		public CsvExporter(ExportProfile profile)
			: base (profile) {}

		public override IExportData ProcessItem(MailItem item)
		{
			Encoding enc = Encoding.Default; 
			string csv = CreateCsvLine(item, ref enc, true);
			return new TextExportData(csv, ".csv", enc);
		}
		
		protected virtual string CreateCsvLine(MailItem item, ref Encoding encoding, bool withHeader)
		{
			char separator = ',';
			bool exportBody = false;

			PropertyStorage ps = this.Profile.FormatProperties;
			Property p = ps["Encoding"];
			if (p != null && !string.IsNullOrEmpty(p.Value))
			{
				// An unknown encoding name is swallowed and leaves the caller's encoding as it
				// was.
				try { encoding = Encoding.GetEncoding(p.Value); }
				catch {}
			}

			p = ps["Separator"];
			// Only the first character is used, so ";;" gives ';'.
			if (p != null && !string.IsNullOrEmpty(p.Value))
				separator = p.Value[0];

			p = ps["ExportBody"];
			// An unparsable value makes TryParse set exportBody to false.
			if (p != null && !string.IsNullOrEmpty(p.Value))
				bool.TryParse(p.Value, out exportBody);

			string header = string.Empty;
			if (withHeader)
			{
				header = "From" + separator + "Subject" + separator + "Date" + separator + "To";
				// if ExportBody is true ...
				if (exportBody)
					header += separator + "Body";
				header += Environment.NewLine;
			}
			
			// generate
			MailHeader hdr = item.Header;
			string subj = hdr.Subject;
			string from = hdr.From != null ? hdr.From.ToString() : string.Empty;
			string to = hdr.To != null ? hdr.To.ToString() : string.Empty;
			// Every field is quoted, so a separator inside a value needs no escaping; a missing
			// sender or recipient list gives an empty field.
			header += "\"" + CsvEscape(from) + "\"" + separator +
				"\"" + CsvEscape(subj) + "\"" + separator +
				"\"" + CsvEscape(item.Header.HasSubmitTime ? item.Header.SubmitTime.ToString() : string.Empty) + "\"" + separator +
				"\"" + CsvEscape(to) + "\"";

			// if ExportBody is true
			if (exportBody)
				header += separator + "\"" + CsvEscape(item.BodyAsPlainText) + "\"";

			header += Environment.NewLine;
			return header;
		}

		/// <summary>
		/// Escapes a string to be CSV compatible
		/// </summary>
		/// <param name="input">String to escape</param>
		/// <returns>Escaped string</returns>
		protected string CsvEscape(string input)
		{
			// Quotes are doubled, so say "hi" becomes say ""hi"".
			input = input.Replace("\"", "\"\"");
			// Line breaks inside a quoted field are reduced from CRLF to LF.
			input = input.Replace("\r\n", "\n");
			return input;
		}
	}
}

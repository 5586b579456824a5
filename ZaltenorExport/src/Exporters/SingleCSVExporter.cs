/*
 * Writes the CSV rows of all items into one file. Init gets the target path from the repository
 * and creates the file. The first ProcessItem asks for a header row and opens the writer with the
 * encoding that CreateCsvLine resolves from the profile; later items add rows only. Finish closes
 * the streams and zips the file if the profile asks. If Init gets no path, nothing is written and
 * every call returns null.
 */
using Zaltenor.Mail;
using System.Text;
using Zaltenor.Toys;
using System.IO;
using Zaltenor.Export.Repositories;

namespace Zaltenor.Export.Exporters
{
	internal class SingleCSVExporter : CsvExporter
	{
		private string file_name = string.Empty;
		private FileStream fstream_to;
		private StreamWriter stream_writer = null;

		public SingleCSVExporter(ExportProfile profile)
			: base (profile) {}

		public override void Init(IRepository irep)
		{
			string file = irep.Store(null, null);
			if (file != null)
			{
				// assert directory existence
				BaseExportData.EnsureDestinationDirectory(file);
				
				// create file
				this._CreateFile(file);
				this.file_name = file;
			}
		}

		private void _CreateFile(string path)
		{
			this.fstream_to = File.Create(path);
		}

		private void _CreateWriter(Encoding encoding)
		{
			if (this.fstream_to != null)
				this.stream_writer = new StreamWriter(this.fstream_to, encoding);
		}

		public override IExportData ProcessItem(MailItem item)
		{
			// The header is wanted only while no writer exists, which is true for the first item
			// alone once a file is open.
			bool writeHeader = this.stream_writer == null;
			Encoding encoding = Encoding.Default; 
			string csv = this.CreateCsvLine(item, ref encoding, writeHeader);

			// The encoding resolved for the first item fixes the encoding of the whole file.
			if (this.stream_writer == null)
				this._CreateWriter(encoding);
			
			if (this.stream_writer != null)
			{
				this.stream_writer.Write(csv);
			}

			return null;
		}

		private void _DestroyOutput()
		{
			if (this.stream_writer != null)
			{
				this.stream_writer.Flush();
				this.stream_writer.Close();
				this.stream_writer.Dispose();
				this.stream_writer = null;
			}

			if (this.fstream_to != null)
			{
				this.fstream_to.Dispose();
				this.fstream_to = null;
			}
		}

		public override void Finish(IRepository irep)
		{
			this._DestroyOutput();

			// if user requised to zip target
			if (this.Profile.ZipTarget && this.file_name != null && this.file_name.Length > 0)
			{
				string[] files = new string[] { Path.GetFileName(this.file_name) };
				FolderRepository.ZipTarget(this.Profile,
					this.file_name + ".zip", Path.GetDirectoryName(this.file_name), files);
			}
		}
	}
}

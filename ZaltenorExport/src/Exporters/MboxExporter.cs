/*
 * Appends all exported items to one mbox file and returns no per-item data. Init asks the
 * repository for the single target path and creates the file. The first ProcessItem opens a code
 * page 1252 writer on it. Each item gets a "From " line with the sender address and UTC submit
 * time, then its EML text with "From "-prefixed lines quoted, then a blank line. Finish closes the
 * streams, removes the temp folder and zips the file if the profile asks. Calls must run Init,
 * ProcessItem for each item, then Finish; if Init gets no path, items are skipped silently.
 */
using System;
using Zaltenor.Mail;
using System.IO;
using System.Text;
using Zaltenor.Toys;
using Zaltenor.Export.Repositories;

namespace Zaltenor.Export.Exporters
{
	internal class MboxExporter : SimpleExporter
	{
		private string file_name = string.Empty;
		private FileStream fstream_to;
		private StreamWriter stream_writer = null;
		private string tmpdir = string.Empty;

		public MboxExporter(ExportProfile profile)
			: base (profile) 
		{
			// One temp folder per exporter holds each item's intermediate EML and is removed in
			// Finish.
			this.tmpdir = TempFolder.CreateFolder();
		}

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
			Encoding encoding = Encoding.GetEncoding(1252);

			string from_line = "From " + item.Header.From.Address + " " + item.Header.SubmitTimeUTC;
			// The writer is created once; without a file from Init it stays null and the item is
			// skipped.
			if (this.stream_writer == null)
				this._CreateWriter(encoding);
			
			if (this.stream_writer != null)
			{
				this.stream_writer.WriteLine(from_line);

				string tmp = Path.Combine(this.tmpdir, Guid.NewGuid().ToString("N") + ".eml");
				item.SaveToEML(tmp);
			
				using (Stream fd = new FileStream(tmp, FileMode.Open))
				{
					// The message is read as code page 1252 and written back with the writer's
					// encoding, the same code page, so each byte goes out as it came in.
					using (StreamReader rd = new StreamReader(fd, Encoding.GetEncoding(1252)))
					{
						while(!rd.EndOfStream)
						{
							string line = rd.ReadLine();
							// Matching ignores case, so "from x" as well as "From here" get a '>'
							// prefix and cannot be read as a message boundary.
							if (line.StartsWith("From ", StringComparison.InvariantCultureIgnoreCase))
								line = ">" + line;
							this.stream_writer.WriteLine(line);
						}
					}
				}
				
				// delete temp file
				try { File.Delete(tmp); }
				catch { /* no-op */ }
				
				// write additinal separator between mail items
				this.stream_writer.Write(Environment.NewLine);
			}

			// Null signals that the output went into the shared mbox file, not into per-item data.
			return null;
		}

		/// <summary>
		/// The writer is flushed and closed before the underlying file stream, so buffered text
		/// reaches the file.
		/// </summary>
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

			if (this.tmpdir != null && this.tmpdir.Length > 0)
			{
				try { Directory.Delete(this.tmpdir, true); }
				catch { /* no-op */ }
			}
		}

		public override void Finish(IRepository irep)
		{
			this._DestroyOutput();

			// if user requised to zip target
			if (this.Profile.ZipTarget && this.file_name != null && this.file_name.Length > 0)
			{
				// The archive holds only the mbox file, named relative to its folder, and is
				// written beside it as <name>.zip.
				string[] files = new string[] { Path.GetFileName(this.file_name) };
				FolderRepository.ZipTarget(this.Profile,
					this.file_name + ".zip", Path.GetDirectoryName(this.file_name), files);
			}
		}

	
	}
}

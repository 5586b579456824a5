/*
 * Holds one item's exported result between producing it and saving it to a destination path; the
 * holder must be disposed afterwards. The base class keeps an optional mail item, disposed with
 * it, and its list-taking Save checks the path length, saves, and then records the path. The
 * subclasses differ in where the bytes live: in-memory text with an encoding, the item's own
 * source file, a converter result, one file in a temp folder, or an HTML document with companion
 * files. Disposal removes the temp folders that FileHolderExportData and HtmlExportData own, and
 * releases the converter result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Zaltenor.Mail;
using Zaltenor.Toys;
using Zaltenor.SmartFormats;
using System.Text;

namespace Zaltenor.Export.Exporters
{
	/// <summary>
	/// For IoC.
	/// </summary>
	internal interface IExportData: IDisposable
	{
		/// <summary>
		/// Get bound MailItem container.
		/// </summary>
		MailItem Item { get; set;}

		/// <summary>
		/// Gets file extension for underlying data missing form file name.
		/// Including '.' from ext such as '.eml'
		/// </summary>
		string FileExtension { get;}

		/// <summary>
		/// Save underlying data to specified location.
		/// </summary>
		void Save(string path);

		/// <summary>
		/// Save underlying data to specified location.
		/// </summary>
		void Save(string path, List<string> outSavedFiles);
	}


	internal abstract class BaseExportData: IExportData
	{
		protected BaseExportData() {}

		#region IExportData Members

		MailItem item;
		public virtual MailItem Item
		{
			get { return item; }
			set { item = value; }
		}

		public virtual string FileExtension
		{
			get { return string.Empty; }
		}

		public virtual void Save(string path) {}

		/// <summary>
		/// The path is recorded only after Save returns, so a failed write leaves the list
		/// untouched.
		/// </summary>
		public virtual void Save(string path, List<string> outSavedFiles)
		{
			SimpleExporter.AssertLongPath(path);
			this.Save(path);
			if (outSavedFiles != null)
				outSavedFiles.Add(path);
		}

		#endregion // IExportData Members

		#region IDisposable Members
		bool disposed = false;

		/// <summary>
		/// Shared by the subclasses before every write so that a nested destination such as
		/// out\a\b\msg.txt gets its folders created.
		/// </summary>
		internal static void EnsureDestinationDirectory(string filepath)
		{
			SimpleExporter.AssertLongPath(filepath);

			// Force directory to be created, or exist
			string dir = Path.GetDirectoryName(filepath);
			if (!Directory.Exists(dir))
				Directory.CreateDirectory(dir);
		}

		~BaseExportData()
		{
			Dispose(false);
		}

		public virtual void Dispose()
		{
			this.Dispose(true);
		}

		/// <summary>
		/// The disposed flag makes repeat calls no-ops, so the item is disposed at most once
		/// whether Dispose or the finalizer runs first.
		/// </summary>
		private void Dispose(bool disposing)
		{
			if (!disposed)
			{
				if (this.Item != null)
					this.Item.Dispose();
				disposed = true;
			}
		}
		#endregion
	}

	internal class TextExportData: BaseExportData
	{
		string text;
		string ext = ".txt";
		/// <summary>
		/// With this default encoding the writer emits a UTF-8 byte-order mark at the start of the
		/// file.
		/// </summary>
		Encoding enc = Encoding.UTF8;

		public TextExportData(string text)
		{   
			this.text = text;
		}

		public TextExportData(string text, string ext)
		{
			this.text = text;
			this.ext = ext;
		}

		public TextExportData(string text, string ext, Encoding enc)
		{
			this.text = text;
			this.ext = ext;
			this.enc = enc;
		}

		public override string FileExtension
		{
			get { return this.ext; }
		}

		public override void Save(string path)
		{
			BaseExportData.EnsureDestinationDirectory(path);

			using(FileStream f = File.Create(path))
			{
				using(StreamWriter w = new StreamWriter(f, this.enc))
				{
					w.Write(this.text);
					w.Flush();
					w.Close();
				}
			}
		}
	}

	internal class SimpleExportData: BaseExportData
	{
		public SimpleExportData(MailItem item)
		{
			this.Item = item;
		}

		public override string FileExtension
		{
			// The extension comes from the item's source path, so a source of C:\mail\a.msg gives
			// ".msg".
			get { return Path.GetExtension(this.Item.Header.SourcePath); }
		}

		public override void Save(string path)
		{
			SimpleExporter.AssertLongPath(path);

			string dir = Path.GetDirectoryName(path);
			if (!Directory.Exists(dir))
				Directory.CreateDirectory(dir);
            this.Item.CopyTo(path);
		}
	}

	internal class ConvDataExportData: BaseExportData
	{
		IConvData data;
		string ext = ".dat";

		public ConvDataExportData(IConvData data, string ext)
		{
			this.data = data;
			this.ext = ext;
		}

		~ConvDataExportData()
		{
			this.Dispose();
		}
        
		#region IExportData Members

		public override string FileExtension
		{
			get { return ext; }
		}

		public override void Save(string path)
		{
			BaseExportData.EnsureDestinationDirectory(path);
			this.data.Save(path);
		}

		#endregion

		#region IDisposable Members

		/// <summary>
		/// The base call releases the mail item first, then the converter result is released.
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();
			this.data.Dispose();
		}

		#endregion
	}

	internal class FileHolderExportData: BaseExportData
	{
		string file;
		bool disposed = false;

		public FileHolderExportData(string filepath)
			: this(filepath, true) {}

		/// <summary>
		/// With true, the file is moved into a new temp folder of its own. With false, the path is
		/// kept as given, but Dispose still deletes the file's containing directory, so that folder
		/// must belong to this object, as EmlExporter's temp folder does.
		/// </summary>
		public FileHolderExportData(string filepath, bool moveToNewLocation)
		{
			if (moveToNewLocation)
			{
				string tmp_dir = TempFolder.CreateFolder();
				string tmp_file = Path.Combine(tmp_dir, Path.GetFileName(filepath));
				// The fresh folder means no name clash for File.Move, and the source file no
				// longer exists afterwards.
				File.Move(filepath, tmp_file);
				file = tmp_file;
			}
			else
			{
				file = filepath;
			}
		}

		~FileHolderExportData()
		{
			this.Dispose();
		}

		#region IExportData Members

		public override string FileExtension
		{
			get { return Path.GetExtension(file); }
		}

		public override void Save(string path)
		{
			BaseExportData.EnsureDestinationDirectory(path);
			File.Copy(this.file, path, true);
		}

		#endregion // IExportData Members

		#region IDisposable Members

		/// <summary>
		/// Deletes the file, then its whole directory recursively. Errors are swallowed and leave
		/// disposed false, so a later call such as the finalizer tries again.
		/// </summary>
		public override void Dispose() 
		{
			base.Dispose();
			if (!disposed)
			{
				try
				{
					File.Delete(this.file);
					string dir = Path.GetDirectoryName(this.file);
					Directory.Delete(dir, true);
					disposed = true;
				}
				catch {}
			}
		}

		#endregion
	}

	internal class HtmlExportData: BaseExportData
	{
		string doc;
		public string Document
		{
			get { return doc; }
			set { doc = value; }
		}

		string base_dir;
		public string BaseDir
		{
			get { return base_dir; }
		}

		bool disposed = false;

		List<string> files = new List<string>();
		public HtmlExportData(string base_dir)
		{
			this.base_dir = base_dir;
		}

		~HtmlExportData()
		{
			this.Dispose();
		}

		#region IExportData Members

		public override string FileExtension
		{
			get { return ".html"; }
		}

		public override void Save(string path)
		{
			this.Save(path, null);
		}

		/// <summary>
		/// The document is copied under the destination name, and each companion file goes next to
		/// it, keeping at most its immediate parent folder name.
		/// </summary>
		public override void Save(string path, List<string> outSavedFiles)
		{
			BaseExportData.EnsureDestinationDirectory(path);
			
			// copy html doc file first
			string from = Path.Combine(this.BaseDir, this.Document);
			File.Copy(from, path, true);
			if (outSavedFiles != null)
				outSavedFiles.Add(path);

			// copy additional files
			string path_base = Path.GetDirectoryName(path);
			foreach (string f in files)
			{
				// Relative companion paths are resolved against BaseDir.
				string abs_f = Path.IsPathRooted(f) ? f : Path.Combine(this.BaseDir, f);
				string subdir = string.Empty;
				string to;

				// try getting preserved subdirectory
				if (abs_f.StartsWith(this.BaseDir + "\\", StringComparison.InvariantCultureIgnoreCase))
				{
					// For BaseDir C:\t and companion C:\t\img\a.png the remainder is img\a.png, so
					// the parent name is "img" and the file lands in <dest>\img\a.png. For
					// x\y\a.png only "y" is kept. A file directly in BaseDir gives an empty name
					// and goes beside the document.
					subdir = abs_f.Substring(this.BaseDir.Length + 1, abs_f.Length - this.BaseDir.Length - 1);
					subdir = Path.GetDirectoryName(subdir);
					subdir = Path.GetFileName(subdir);
					if (subdir != null && subdir.Length > 0)
					{
						to = Path.Combine(path_base, subdir);

						// Force directory to be created, or exist
						if (!Directory.Exists(to))
							Directory.CreateDirectory(to);

						// Build destination
						to = Path.Combine(to, Path.GetFileName(f));
					}
					else
					{
						// use basic filename
						to = Path.Combine(path_base, Path.GetFileName(f));
					}
				}
				else
				{
					// use basic filename
					to = Path.Combine(path_base, Path.GetFileName(f));
				}

				File.Copy(abs_f, to, true);
				// Two companions can map to one destination; the later copy overwrites the earlier
				// one and the path is listed once.
				if (outSavedFiles != null && !outSavedFiles.Contains(to))
					outSavedFiles.Add(to);
			}
		}

		#endregion

		#region IDisposable Members

		/// <summary>
		/// Deleting BaseDir recursively removes the document and every companion inside it.
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();
			if (!disposed)
			{
				try
				{
					Directory.Delete(this.BaseDir, true);
					disposed = true;
				}
				catch {}
			}
		}

		#endregion

		/// <summary>
		/// The path may be rooted or relative to BaseDir; Save resolves it either way.
		/// </summary>
		public void AddFile(string tmp_path)
		{
			files.Add(tmp_path);
		}
	}
}

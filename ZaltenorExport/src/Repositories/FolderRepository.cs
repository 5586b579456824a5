namespace Zaltenor.Export.Repositories
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Windows.Forms;
	using Zaltenor.Export.Exporters;
	using Zaltenor.Mail;
	using Zaltenor.SmartFormats;
	using Zaltenor.SmartFormats.Converters;
	using Zaltenor.Toys;
	using Localizer = Zaltenor.Export.Localizer;

	/// <summary>
	/// Writes data as files under a root folder: the RootFolder store property (ExportManager puts
	/// its OutputDir there), else the current folder in console mode, else a folder the user picks.
	/// </summary>
	internal class FolderRepository : IRepository
	{
		/// <summary>
		/// Creates a new instance of FolderRepository.
		/// </summary>
		/// <param name="profile">Export Profile to use</param>
		public FolderRepository(ExportProfile profile)
		{
			this.Profile = profile;
		}

		public ExportProfile Profile { get; }

		/// <summary>
		/// Repository initialization: the root folder is made, and the single file of exporters
		/// that write every mail into one file is named (SingleFileName, else "Export.&lt;method&gt;").
		/// </summary>
		/// <returns>Boolean 'true' if initialization completes successfully</returns>
		public virtual bool Init()
		{
			this.InitRootFolder();
			Directory.CreateDirectory(this.rootFolder);
			string name = this.Profile.StoreProperties.GetPropertyValue(Const.SingleFileName);
			if (string.IsNullOrEmpty(name))
				name = "Export." + this.Profile.Method.ToLowerInvariant();
			this.singleFile = Path.Combine(this.rootFolder, name);
			return true;
		}

		/// <summary>
		/// Repository file system initialization.
		/// </summary>
		/// <exception cref="CancelException">If the user picks no folder</exception>
		protected virtual void InitRootFolder()
		{
			string root = this.Profile.StoreProperties.GetPropertyValue(Const.RootFolder);
			if (string.IsNullOrEmpty(root))
			{
				if (Context.ConsoleMode)
				{
					root = Environment.CurrentDirectory;
				}
				else
				{
					using (FolderBrowserDialog dlg = new FolderBrowserDialog())
					{
						dlg.Description = Localizer.Folder_DialogDescription;
						if (DialogResult.OK != dlg.ShowDialog(Context.MainForm))
							throw new CancelException(Localizer.Folder_DialogCanceled);
						root = dlg.SelectedPath;
					}
				}
			}
			this.rootFolder = Path.GetFullPath(root);
		}

		/// <summary>
		/// Saves data at the place under the root folder, with the data's extension. An existing file
		/// gets a numbered name beside it, unless the InvalidNameHandler method property says
		/// Overwrite. Without data the single file's path is returned.
		/// </summary>
		/// <returns>Full file path where the data is stored</returns>
		public virtual string Store(string place, IExportData data)
		{
			if (data == null)
				return this.singleFile;

			string path = Path.Combine(this.rootFolder, place + data.FileExtension);
			if (this.Profile.MethodProperties.GetPropertyValue(Const.InvalidNameHandler) != Const.OVERWRITE)
				path = Folders.GetUniquePathWithIndex(path);
			data.Save(path, this.currentFiles);
			if (this.currentFile == null)
				this.currentFile = path;
			return path;
		}

		/// <summary>
		/// Saves the attachments in the place's folder. Embed and ConvertInclude put them into the
		/// PDF stored for the mail (as embedded files, or as pages where a converter to PDF exists);
		/// with another format they are saved beside the stored file.
		/// </summary>
		public virtual void StoreAttachments(string place, MailItem item)
		{
			ExportAttachmentAction policy = this.Profile.AttachmentPolicy;
			if (policy == ExportAttachmentAction.None || item.AttachmentCount == 0)
				return;

			bool intoFile = policy == ExportAttachmentAction.Embed || policy == ExportAttachmentAction.ConvertInclude;
			bool intoPdf = intoFile && this.currentFile != null
				&& string.Equals(Path.GetExtension(this.currentFile), ".pdf", StringComparison.OrdinalIgnoreCase);
			string dir = Path.Combine(this.rootFolder, place);
			if (intoFile && !intoPdf)
				dir = this.currentFile == null ? this.rootFolder : Path.GetDirectoryName(this.currentFile);

			List<string> saved = new List<string>();
			this.SaveAttachmentsImpl(dir, item, ref saved);
			if (!intoPdf)
			{
				this.currentFiles.AddRange(saved);
				return;
			}

			List<string> embed = saved;
			if (policy == ExportAttachmentAction.ConvertInclude)
			{
				embed = new List<string>();
				string joined = Path.Combine(dir, Guid.NewGuid().ToString("N") + ".pdf");
				using (IAccumulator accumulator = Factory.GetAccumulator("pdf"))
				{
					accumulator.Append(ConvData.CreateFromFile(this.currentFile));
					foreach (string file in saved)
					{
						IConvData pages = _ConvertToPdf(file);
						if (pages == null)
						{
							embed.Add(file);
							continue;
						}
						accumulator.Append(pages);
						pages.Dispose();
					}
					accumulator.Save(joined);
				}
				File.Copy(joined, this.currentFile, true);
			}
			if (embed.Count > 0)
			{
				IConvData pdf = ConvData.CreateFromFile(this.currentFile);
				new PdfHelper().EmbedAttachmentList(ref pdf, embed, this.currentFile);
				pdf.Dispose();
			}
		}

		/// <summary>
		/// The file as PDF pages headed by its name, or null when it cannot be converted.
		/// </summary>
		private static IConvData _ConvertToPdf(string file)
		{
			try
			{
				string ext = ExtAlias.GetExt(Path.GetExtension(file));
				if (ext == "pdf")
					return ConvData.CreateFromFile(file);
				using (IConverter converter = new Factory().GetConverter(ext, "pdf"))
				{
					if (converter == null)
						return null;
					using (IConvData pages = converter.Convert(ConvData.CreateFromFile(file)))
						return PdfHelper.AddHTMLHeader(pages, Path.GetFileName(file));
				}
			}
			catch (Exception e)
			{
				Tracer.TraceException(e, file, false, ErrorLevel.Warning);
				return null;
			}
		}

		/// <summary>
		/// Saves every attachment of the item into dir under its own name made safe (numbered
		/// when taken), and adds the paths to savedFiles.
		/// </summary>
		protected void SaveAttachmentsImpl(string dir, MailItem item, ref List<string> savedFiles)
		{
			Directory.CreateDirectory(dir);
			for (int i = 0; i < item.AttachmentCount; i++)
			{
				string name = SimpleExporter.SafeFileName(item.GetAttachmentFileName(i) ?? string.Empty).Trim();
				if (name.Length == 0)
					name = "attachment" + (i + 1);
				string path = Folders.GetUniquePathWithIndex(Path.Combine(dir, name));
				SimpleExporter.AssertLongPath(path);
				item.SaveAttachment(i, path);
				savedFiles.Add(path);
			}
		}

		/// <summary>
		/// Ends the current mail: with the profile's Zip setting its files are packed into
		/// "&lt;stored file&gt;.zip".
		/// </summary>
		public virtual void Commit()
		{
			try
			{
				if (this.Profile.ZipTarget && this.currentFile != null)
				{
					string dir = Path.GetDirectoryName(this.currentFile);
					List<string> files = new List<string>();
					foreach (string file in this.currentFiles)
					{
						if (file.StartsWith(dir + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
							files.Add(file.Substring(dir.Length + 1));
					}
					FolderRepository.ZipTarget(this.Profile, this.currentFile + ".zip", dir, files.ToArray());
				}
			}
			finally
			{
				this.currentFile = null;
				this.currentFiles.Clear();
			}
		}

		/// <summary>
		/// Repository finalization.
		/// </summary>
		public virtual void Finish() {}

		/// <summary>
		/// Packs the files (relative to baseDir) into zipFile, with the store properties handed to the
		/// ZIP converter, then deletes them and the folders they leave empty.
		/// </summary>
		internal static void ZipTarget(ExportProfile profile, string zipFile, string baseDir, string[] files)
		{
			using (IConverter converter = new Factory().GetConverter("*", "zip"))
			{
				if (converter == null)
					throw new ExportItemException(Localizer.Zip_ErrorInitZipComponent);
				converter.Properties.SetPropertyValue("BasePath", baseDir);
				converter.Properties.SetPropertyValue("FileList", Property.ArrayToValueString(files));
				converter.Properties.Add(profile.StoreProperties);
				using (IConvData zip = converter.Convert(null))
					zip.Save(zipFile);
			}
			foreach (string file in files)
			{
				string path = Path.Combine(baseDir, file);
				File.Delete(path);
				string dir = Path.GetDirectoryName(path);
				if (dir.Length > baseDir.TrimEnd(Path.DirectorySeparatorChar).Length && Directory.GetFileSystemEntries(dir).Length == 0)
					Directory.Delete(dir);
			}
		}

		/// <summary>
		/// Root folder of the stored files.
		/// </summary>
		protected string rootFolder;
		/// <summary>
		/// The one target file of exporters that write every mail into one file.
		/// </summary>
		protected string singleFile;
		/// <summary>
		/// The first file stored for the current mail.
		/// </summary>
		private string currentFile;
		/// <summary>
		/// Every file saved for the current mail.
		/// </summary>
		private readonly List<string> currentFiles = new List<string>();
	}
}

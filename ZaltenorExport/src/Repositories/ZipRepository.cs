namespace Zaltenor.Export.Repositories
{
	using System;
	using System.IO;
	using System.Windows.Forms;
	using Zaltenor.SmartFormats;
	using Zaltenor.Toys;
	using Localizer = Zaltenor.Export.Localizer;
    
	/// <summary>
	/// Writes data as ZIP file.
	/// </summary>
	internal class ZipRepository : FolderRepository
	{
		/// <summary>
		/// Creates a new instance of ZipRepository.
		/// </summary>
		/// <param name="profile">Export Profile to use</param>
		public ZipRepository(ExportProfile profile): base(profile)
		{
		}
        
		/// <summary>
		/// Repository file system initialization.
		/// </summary>
		/// <exception cref="ExportException">On any init errors</exception>
		protected override void InitRootFolder()
		{
			// Files are first written to a new temporary folder and packed into the archive in
			// Finish.
			base.rootFolder = TempFolder.CreateFolder();

			this.zipFile = Profile.StoreProperties.GetPropertyValue("ZipFile");
			if (string.IsNullOrEmpty(this.zipFile))
			{	// ask user
				SaveFileDialog dlg = new SaveFileDialog();
				dlg.Title = Localizer.Zip_SaveDialogTitle;
				dlg.Filter = Localizer.Zip_SaveDialogFilter;
				dlg.DefaultExt = ".zip";
				// The dialog asks only when the profile has no ZipFile; cancelling raises
				// CancelException so the export stops before anything is written.
				if (DialogResult.OK == dlg.ShowDialog(Context.MainForm))
				{
					this.zipFile = dlg.FileName;
				}
				else
				{
					throw new CancelException(Localizer.Zip_SaveDialogCanceled);
				}
				if (string.IsNullOrEmpty(this.zipFile))
				{
					throw new ExportException(Localizer.Zip_ErrorEmptyName);
				}
			}
		}

		/// <summary>
		/// Repository finalization.
		/// </summary>
		/// <exception cref="ExportException">If error condition occured during finalization</exception>
		public override void Finish()
		{
			// zip file
			Factory factory = new Factory();
			IConverter converter = factory.GetConverter("*", "zip");
			if (converter == null)
			{
				throw new ExportItemException(Localizer.Zip_ErrorInitZipComponent);
			}
			// The whole temporary folder, subfolders included, is packed with paths relative to
			// it; profile store properties are added after these settings.
			converter.Properties.SetPropertyValue("BasePath", base.rootFolder);
			// process everything within folder
			converter.Properties.SetPropertyValue("FileList", Property.ArrayToValueString(new string[] { "*" }));
			converter.Properties.SetPropertyValue("ProcessSubfolders", true.ToString());
			// add profile properties
			converter.Properties.Add(Profile.StoreProperties);
			// create ZIP object
			IConvData zip = converter.Convert(null);
			try
			{
				if (zip != null)
				{
					// save ZIP object as file
					zip.Save(this.zipFile);
					// kill the folder
					Directory.Delete(base.rootFolder, true);
				}
				else
				{
					// The temporary folder is deleted only after a successful save, so it remains
					// when no archive is produced.
					throw new ExportException("Error during saving to ZIP Store: conv data is null");
				}
			}
			finally
			{	// dispose zip data object
				if (zip != null)
				{
					zip.Dispose();
				}
			}
		}

		/// <summary>
		/// Zipfile to save to
		/// </summary>
		private string zipFile = string.Empty;
	}
}

namespace Zaltenor.Export.Repositories
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using Zaltenor.Export.Exporters;
	using Zaltenor.Mail;
	using Zaltenor.SmartFormats;
	using Zaltenor.SmartFormats.Converters;
	using Zaltenor.Toys;
	using Localizer = Zaltenor.Export.Localizer;

	/// <summary>
	/// Writes data as PDFs (appended or single).
	/// </summary>
	internal class PdfRepository : FolderRepository
	{
		/// <summary>
		/// Creates a new instance of PdfRepository.
		/// </summary>
		/// <param name="profile">Export Profile to use</param>
		public PdfRepository(ExportProfile profile): base(profile)
		{
		}

		/// <summary>
		/// Repository initialization.
		/// </summary>
		/// <returns>Boolean 'true' if initialization completes successfully</returns>
		public override bool Init()
		{
			if (!base.Init()) return false;
			// The folder of the single output file is created before any message is stored,
			// because every message goes into that one PDF.
			BaseExportData.EnsureDestinationDirectory(Path.GetDirectoryName(this.singleFile));
			_InitAccumulator();
			return true;
		}

		/// <summary>
		/// Store supplied data.
		/// </summary>
		/// <param name="place">Internal folder storage path</param>
		/// <param name="data">Data to store</param>
		/// <returns>Full file path where the data is stored</returns>
		/// <exception cref="ExportItemException">If data is invalid to store</exception>
		public override string Store(string place, IExportData data)
		{
			if (_accumulator != null && data != null)
			{
				// Each message is saved to its own temporary PDF under a fresh GUID name so the
				// accumulator can read it back without name clashes.
				string tmpFile = Path.Combine(this._accumulatorTmpDir, Guid.NewGuid().ToString() + ".pdf");
				data.Save(tmpFile);
				_accumulator.Append(
					Zaltenor.SmartFormats.ConvData.CreateFromFile(tmpFile)
				);
			}
			// Every message reports the same single file path, since all output goes into one
			// combined PDF.
			return this.singleFile;
		}

		/// <summary>
		/// Store message attachments.
		/// </summary>
		/// <param name="place">Internal folder path</param>
		/// <param name="item">Message attachments belong to</param>
		public override void StoreAttachments(string place, MailItem item)
		{
			if (Profile.AttachmentPolicy == ExportAttachmentAction.Embed)
			{
				try
				{
					List<string> savedFiles = new List<string>();
					// With Embed, attachments are only saved here and listed; they are embedded
					// into the PDF once, in Finish.
					this.SaveAttachmentsImpl(this._accumulatorTmpDir, item, ref savedFiles);
					if (savedFiles.Count > 0 && this._accumulatorAttList != null)
					{
						this._accumulatorAttList.AddRange(savedFiles);
					}
				}
				catch (Exception e)
				{
					throw new ExportItemException(Localizer.Pdf_ErrorSavingAttachment, e);
				}
			}
			else if (Profile.AttachmentPolicy == ExportAttachmentAction.ConvertInclude)
			{
				if (item.AttachmentCount > 0)
				{
					// save files
					List<string> savedFiles = new List<string>();
					SaveAttachmentsImpl(this._accumulatorTmpDir, item, ref savedFiles);
					// convert
					SmartFormats.Factory factory = new SmartFormats.Factory();
					foreach (string attPath in savedFiles)
					{
						try
						{
							IConvData attConvData = null;

							string attExt = Path.GetExtension(attPath);
							if (!string.IsNullOrEmpty(attExt))
							{
								// The leading dot is dropped so "report.PDF" yields "PDF" before
								// alias lookup; files without an extension are skipped.
								attExt = attExt.Remove(0, 1);
							}
							else
							{
								continue;
							}
							attExt = ExtAlias.GetExt(attExt);

							if (attExt == "pdf")
							{	// simple load, no convertion
								attConvData = Zaltenor.SmartFormats.ConvData.CreateFromFile(attPath);
							}
							else
							{	// convert into PDF
								IConverter converter = factory.GetConverter(attExt, "pdf");
								if (converter != null)
								{
									attConvData = converter.Convert(
										Zaltenor.SmartFormats.ConvData.CreateFromFile(attPath)
									);
								}
								// An attachment with no PDF converter, or whose conversion returns
								// null, is embedded as a file instead of being merged as pages.
								if (attConvData == null && this._accumulatorAttList != null)
								{	// no converter, just append this file
									this._accumulatorAttList.Add(attPath);
								}
							}
							if (attConvData != null)
							{
								IConvData attConvDataH = null;
								try
								{
									attConvDataH = SmartFormats.Converters.PdfHelper.AddHTMLHeader(attConvData,
										Path.GetFileName(attPath)
									);
								}
								catch
								{
									// If adding the file-name header fails or returns null, the
									// converted pages are appended without a header.
									attConvDataH = attConvData;
								}
								finally
								{
									if (attConvDataH == null)
									{
										attConvDataH = attConvData;
									}
								}
								// add attachment into accumulator
								if (this._accumulator != null)
								{
									this._accumulator.Append(attConvDataH);
								}
							}
						}
						catch (Exception e)
						{
							throw new ExportItemException(Localizer.Pdf_ErrorSavingAttachment, e);
						}
					}
				}
			}
			else
			{	// save as files
				base.StoreAttachments(place, item);
			}
		}

		/// <summary>
		/// Commit all pending changes for a message.
		/// </summary>
		public override void Commit()
		{
			// For Embed and ConvertInclude everything lives in the accumulator until Finish, so
			// the base per-message commit is skipped.
			if (Profile.AttachmentPolicy != ExportAttachmentAction.Embed &&
				Profile.AttachmentPolicy != ExportAttachmentAction.ConvertInclude)
			{
				base.Commit();
			}
		}

		/// <summary>
		/// Repository finalization.
		/// </summary>
		/// <exception cref="ExportException">If error condition occured during finalization</exception>
		public override void Finish()
		{
			// Without listed attachments the merged PDF is written straight to the target;
			// otherwise it goes through a temporary file so the attachments can be embedded.
			if (this._accumulatorAttList.Count == 0)
			{
				this._accumulator.Save(singleFile);
			}
			else
			{	// save accumulator into temporary PDF
				string tmpFile = Path.Combine(this._accumulatorTmpDir, Guid.NewGuid().ToString() + ".pdf");
				this._accumulator.Save(tmpFile);
				try
				{	// load that PDF and add attachments from list
					IConvData convData = Zaltenor.SmartFormats.ConvData.CreateFromFile(tmpFile);
					PdfHelper pdfHelper = new PdfHelper();
					pdfHelper.EmbedAttachmentList(ref convData, this._accumulatorAttList, singleFile);
				}
				catch (Exception)
				{	// some error occured, file was not saved
					try
					{	// try to rename temporary file
						// If embedding fails, the plain merged PDF becomes the result; copy is
						// tried when moving fails.
						File.Move(tmpFile, singleFile);
					}
					catch
					{
						File.Copy(tmpFile, singleFile);
					}
				}
			}
			// destroy accumulator
			this._DestroyAccumulator();
			// zip if necessary
			if (!string.IsNullOrEmpty(singleFile))
			{
				if (Profile.ZipTarget || Profile.Store == ExportProfile.epStore.Zip)
				{
					string[] files = new string[] { Path.GetFileName(singleFile) };
					// The archive sits next to the PDF as "<name>.pdf.zip" and holds only that
					// file.
					FolderRepository.ZipTarget(Profile, singleFile + ".zip",
						Path.GetDirectoryName(singleFile),
						files
					);
				}
			}
		}

		/// <summary>
		/// Create a temporary file accumulator (for PDFs at least)
		/// </summary>
		private void _InitAccumulator()
		{
			if (this._accumulator == null)
			{
				this._accumulator = SmartFormats.Factory.GetAccumulator("pdf");
				this._accumulatorAttList = new List<string>();
				try
				{
					this._accumulatorTmpDir = TempFolder.CreateFolder();
				}
				catch
				{
					this._accumulatorTmpDir = null;
					throw;
				}
			}
		}

		/// <summary>
		/// Destroy current accumulator object and cleat temporary files.
		/// </summary>
		private void _DestroyAccumulator()
		{
			if (this._accumulator != null)
			{
				this._accumulator.Dispose();
				this._accumulator = null;
				this._accumulatorAttList = null;
				if (!string.IsNullOrEmpty(this._accumulatorTmpDir) && Directory.Exists(this._accumulatorTmpDir))
				{
					try
					{	// try to remove a temporary folder
						Directory.Delete(this._accumulatorTmpDir, true);
					}
					catch
					{
						// do nothing
					}
				}
			}
		}

		/// <summary>
		/// Accumulator instance.
		/// </summary>
		private SmartFormats.IAccumulator _accumulator;
		/// <summary>
		/// Accumulator temp directory.
		/// </summary>
		private string _accumulatorTmpDir;
		/// <summary>
		/// Attachment list for accumulator.
		/// </summary>
		private List<string> _accumulatorAttList;
	}
}

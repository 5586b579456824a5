using System;
using System.Collections.Generic;
using System.IO;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;

namespace Zaltenor.SmartFormats.Converters
{
	/// <summary>
	/// Changes to a PDF that is already made.
	/// </summary>
	public class PdfHelper
	{
		/// <summary>
		/// A copy of the PDF with header (e.g. the file name it came from) written in the top margin
		/// of every page.
		/// </summary>
		public static IConvData AddHTMLHeader(IConvData pdf, string header)
		{
			SystemFontResolver.Install();
			using (PdfDocument doc = PdfReader.Open(new MemoryStream(ConvData.Of(pdf).GetBytes()), PdfDocumentOpenMode.Modify))
			{
				XFont font = new XFont(PageLayout.FontName, 8, XFontStyleEx.Bold);
				foreach (PdfPage page in doc.Pages)
				{
					using (XGraphics gfx = XGraphics.FromPdfPage(page, XGraphicsPdfPageOptions.Append))
						gfx.DrawString(header ?? string.Empty, font, XBrushes.DimGray, new XPoint(20, 20), XStringFormats.TopLeft);
				}
				return ConvData.CreateFromBytes(PageLayout.Save(doc));
			}
		}

		/// <summary>
		/// Saves the PDF to outFile with the files embedded in it as attachments; convData then
		/// refers to outFile.
		/// </summary>
		public void EmbedAttachmentList(ref IConvData convData, List<string> files, string outFile)
		{
			using (PdfDocument doc = PdfReader.Open(new MemoryStream(ConvData.Of(convData).GetBytes()), PdfDocumentOpenMode.Modify))
			{
				List<string> names = new List<string>();
				foreach (string file in files)
				{
					// Attachments of the same name get a number, as the name tree needs unique names.
					string name = Path.GetFileName(file);
					for (int i = 2; names.Contains(name); i++)
						name = string.Format("{0} ({1}){2}", Path.GetFileNameWithoutExtension(file), i, Path.GetExtension(file));
					names.Add(name);
					doc.AddEmbeddedFile(name, new MemoryStream(File.ReadAllBytes(file)));
				}
				doc.Save(outFile);
			}
			convData.Dispose();
			convData = ConvData.CreateFromFile(outFile);
		}
	}

	/// <summary>
	/// Joins the pages of PDF documents in the order they are appended.
	/// </summary>
	internal class PdfAccumulator : IAccumulator
	{
		private PdfDocument _doc = new PdfDocument();

		public void Append(IConvData data)
		{
			using (PdfDocument source = PdfReader.Open(new MemoryStream(ConvData.Of(data).GetBytes()), PdfDocumentOpenMode.Import))
			{
				foreach (PdfPage page in source.Pages)
					this._doc.AddPage(page);
			}
		}

		public void Save(string path)
		{
			this._doc.Save(path);
		}

		public void Dispose()
		{
			if (this._doc != null)
			{
				this._doc.Dispose();
				this._doc = null;
			}
		}
	}
}

// Stand-in for an HTML renderer: the converters here do not render HTML. They lay the text of a
// page (Html2Txt) out in one font, with word wrap and page breaks, on A4 PDF pages (PDFsharp) or on
// one bitmap (System.Drawing); images are placed on a PDF page. Layout, pictures and styles of the
// HTML are not drawn.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using PdfSharp;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using Zaltenor.Toys;

namespace Zaltenor.SmartFormats.Converters
{
	internal static class PageLayout
	{
		public const double Margin = 50;
		public const string FontName = "Arial";
		public const double FontSize = 10;

		/// <summary>
		/// Breaks text into lines no wider than width; a word longer than a line is cut.
		/// </summary>
		public static List<string> Wrap(string text, double width, Func<string, double> measure)
		{
			List<string> lines = new List<string>();
			foreach (string paragraph in text.Replace("\r\n", "\n").Replace('\r', '\n').Replace("\t", "    ").Split('\n'))
			{
				string line = null;
				foreach (string word in paragraph.Split(' '))
				{
					// Spaces at the start of a paragraph stay (indents, preformatted text).
					string candidate = line == null ? word : line + " " + word;
					if (measure(candidate) <= width)
					{
						line = candidate;
						continue;
					}
					if (!string.IsNullOrEmpty(line))
						lines.Add(line);
					line = word;
					while (line.Length > 1 && measure(line) > width)
					{
						int n = line.Length - 1;
						while (n > 1 && measure(line.Substring(0, n)) > width)
							n--;
						lines.Add(line.Substring(0, n));
						line = line.Substring(n);
					}
				}
				lines.Add(line);
			}
			return lines;
		}

		/// <summary>
		/// Title, Author, Subject and Producer of the properties become the document's information;
		/// PDFsharp writes its own Producer, so that one goes to Creator.
		/// </summary>
		public static void SetInfo(PdfDocument doc, PropertyStorage properties)
		{
			doc.Info.Title = properties.GetPropertyValue("Title") ?? string.Empty;
			doc.Info.Author = properties.GetPropertyValue("Author") ?? string.Empty;
			doc.Info.Subject = properties.GetPropertyValue("Subject") ?? string.Empty;
			doc.Info.Creator = properties.GetPropertyValue("Producer") ?? string.Empty;
		}

		public static byte[] Save(PdfDocument doc)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				doc.Save(ms, false);
				return ms.ToArray();
			}
		}
	}

	/// <summary>
	/// HTML (its text) or plain text to PDF pages.
	/// </summary>
	internal class TextPdfConverter : BaseConverter
	{
		private readonly bool _html;

		public TextPdfConverter(bool html)
		{
			this._html = html;
		}

		public override IConvData Convert(IConvData data)
		{
			string text = ConvData.Of(data).GetText();
			if (this._html)
				text = new Html2Txt().Convert(text);
			return ConvData.CreateFromBytes(TextToPdf(text, this.Properties));
		}

		public static byte[] TextToPdf(string text, PropertyStorage properties)
		{
			SystemFontResolver.Install();
			using (PdfDocument doc = new PdfDocument())
			{
				PageLayout.SetInfo(doc, properties);
				XFont font = new XFont(PageLayout.FontName, PageLayout.FontSize);
				XSize size = new XSize(XUnit.FromMillimeter(210).Point, XUnit.FromMillimeter(297).Point);
				List<string> lines;
				using (XGraphics measure = XGraphics.CreateMeasureContext(size, XGraphicsUnit.Point, XPageDirection.Downwards))
					lines = PageLayout.Wrap(text, size.Width - 2 * PageLayout.Margin, s => measure.MeasureString(s, font).Width);

				double lineHeight = font.GetHeight();
				XGraphics gfx = null;
				double y = 0;
				foreach (string line in lines)
				{
					if (gfx == null || y + lineHeight > size.Height - PageLayout.Margin)
					{
						if (gfx != null)
							gfx.Dispose();
						PdfPage page = doc.AddPage();
						page.Size = PageSize.A4;
						gfx = XGraphics.FromPdfPage(page);
						y = PageLayout.Margin;
					}
					if (line.Length > 0)
						gfx.DrawString(line, font, XBrushes.Black, new XPoint(PageLayout.Margin, y), XStringFormats.TopLeft);
					y += lineHeight;
				}
				gfx.Dispose();
				return PageLayout.Save(doc);
			}
		}
	}

	/// <summary>
	/// HTML (its text) to one bitmap, 800 pixels wide and as high as the text needs.
	/// </summary>
	internal class Html2Image : BaseConverter
	{
		private const int Width = 800;
		private const int MaxHeight = 30000;
		private readonly ImageFormat _format;

		public Html2Image(ImageFormat format)
		{
			this._format = format;
		}

		/// <summary>
		/// The format of an image extension (bmp, jpg, png, gif, tiff), or null.
		/// </summary>
		public static ImageFormat GetImageFormat(string ext)
		{
			switch (ext)
			{
				case "bmp": return ImageFormat.Bmp;
				case "jpg": return ImageFormat.Jpeg;
				case "png": return ImageFormat.Png;
				case "gif": return ImageFormat.Gif;
				case "tiff": return ImageFormat.Tiff;
				default: return null;
			}
		}

		public override IConvData Convert(IConvData data)
		{
			string text = new Html2Txt().Convert(ConvData.Of(data).GetText());
			int margin = 20;
			using (Font font = new Font(FontFamily.GenericSansSerif, (float) PageLayout.FontSize))
			using (Bitmap probe = new Bitmap(1, 1))
			using (Graphics measure = Graphics.FromImage(probe))
			{
				List<string> lines = PageLayout.Wrap(text, Width - 2 * margin,
					s => measure.MeasureString(s, font, PointF.Empty, StringFormat.GenericTypographic).Width);
				int lineHeight = (int) Math.Ceiling(font.GetHeight(measure));
				int height = Math.Min(MaxHeight, Math.Max(1, lines.Count) * lineHeight + 2 * margin);
				using (Bitmap bitmap = new Bitmap(Width, height, PixelFormat.Format24bppRgb))
				using (Graphics g = Graphics.FromImage(bitmap))
				{
					g.Clear(Color.White);
					g.TextRenderingHint = TextRenderingHint.AntiAlias;
					for (int i = 0; i < lines.Count && margin + (i + 1) * lineHeight <= height; i++)
						g.DrawString(lines[i], font, Brushes.Black, margin, margin + i * lineHeight, StringFormat.GenericTypographic);
					using (MemoryStream ms = new MemoryStream())
					{
						bitmap.Save(ms, this._format);
						return ConvData.CreateFromBytes(ms.ToArray());
					}
				}
			}
		}
	}

	/// <summary>
	/// An image file to one A4 PDF page, scaled down to fit inside the margins.
	/// </summary>
	internal class Image2Pdf : BaseConverter
	{
		public override IConvData Convert(IConvData data)
		{
			SystemFontResolver.Install();
			using (MemoryStream png = new MemoryStream())
			{
				using (Image image = Image.FromStream(new MemoryStream(ConvData.Of(data).GetBytes())))
					image.Save(png, ImageFormat.Png);
				png.Position = 0;
				using (PdfDocument doc = new PdfDocument())
				using (XImage ximage = XImage.FromStream(png))
				{
					PageLayout.SetInfo(doc, this.Properties);
					PdfPage page = doc.AddPage();
					page.Size = PageSize.A4;
					double maxW = page.Width.Point - 2 * PageLayout.Margin;
					double maxH = page.Height.Point - 2 * PageLayout.Margin;
					double scale = Math.Min(1, Math.Min(maxW / ximage.PointWidth, maxH / ximage.PointHeight));
					using (XGraphics gfx = XGraphics.FromPdfPage(page))
						gfx.DrawImage(ximage, PageLayout.Margin, PageLayout.Margin, ximage.PointWidth * scale, ximage.PointHeight * scale);
					return ConvData.CreateFromBytes(PageLayout.Save(doc));
				}
			}
		}
	}
}

using System;
using System.Drawing.Imaging;
using Zaltenor.SmartFormats.Converters;

namespace Zaltenor.SmartFormats
{
	/// <summary>
	/// Hands out the converter for a pair of formats, named by extension or alias.
	/// </summary>
	public class Factory
	{
		/// <summary>
		/// Proxy for the remote content of documents turned into PDF. The text layout that stands in
		/// for the HTML renderer fetches nothing, so nothing reads these yet.
		/// </summary>
		public static string PdfProxyHost = string.Empty;
		public static int PdfProxyPort = 8080;
		public static string PdfProxyUser = string.Empty;
		public static string PdfProxyPassword = string.Empty;

		/// <summary>
		/// The engine holds no licence of its own: the id the program passes is taken as it is.
		/// </summary>
		public static bool Activate(string id)
		{
			return true;
		}

		/// <summary>
		/// The converter from one format to another, or null when there is none.
		/// "*" to "zip" packs files.
		/// </summary>
		public IConverter GetConverter(string from, string to)
		{
			from = from == "*" ? from : ExtAlias.GetExt(from);
			to = ExtAlias.GetExt(to);
			ImageFormat image = Html2Image.GetImageFormat(to);

			if (from == "*")
				return to == "zip" ? new Files2Zip() : null;
			if (from == "html")
			{
				if (to == "txt")
					return new Html2Txt();
				if (to == "mht")
					return new Html2Mht();
				if (to == "pdf")
					return new TextPdfConverter(true);
				if (image != null)
					return new Html2Image(image);
			}
			else if (from == "txt" && to == "pdf")
				return new TextPdfConverter(false);
			else if (Html2Image.GetImageFormat(from) != null && to == "pdf")
				return new Image2Pdf();
			return null;
		}

		/// <summary>
		/// Converts text, e.g. ConvertString(html, "html", "txt").
		/// </summary>
		public string ConvertString(string text, string from, string to)
		{
			using (IConverter converter = this.GetConverter(from, to))
			{
				if (converter == null)
					throw new NotSupportedException(string.Format(Localizer.Error_NoConverter, from, to));
				using (IConvData result = converter.Convert(ConvData.CreateFromText(text)))
					return ConvData.Of(result).GetText();
			}
		}

		/// <summary>
		/// The accumulator of a format ("pdf"), or null when the format has none.
		/// </summary>
		public static IAccumulator GetAccumulator(string format)
		{
			return ExtAlias.GetExt(format) == "pdf" ? new PdfAccumulator() : null;
		}
	}
}

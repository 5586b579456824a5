/*
 * Runs SmartFormats converters on files in the test folder and checks their output with
 * independent libraries: PdfSharp for page counts, MimeKit for MHT structure and ZipArchive for
 * archive entries. Converters come from a Factory instance by source and target format, and the
 * PDF accumulator comes from the static Factory.GetAccumulator. Each conversion result is saved to
 * a file, and the test then inspects that file.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using MimeKit;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using Xunit;
using Zaltenor.SmartFormats;

namespace Zaltenor.Tests.SmartFormats
{
	public class ConversionTests : TestFolder
	{
		/// <summary>
		/// xUnit creates a new class instance for each test, so every test gets its own Factory.
		/// </summary>
		private readonly Factory _factory = new Factory();

		[Fact]
		public void HtmlToTxt_KeepsTextAndDropsMarkup()
		{
			string html = "<html><head><title>T</title><style>p { color: red }</style></head><body>"
				+ "<script>var x = 1;</script><p>Hello <b>World</b></p><p>Tom &amp; Jerry</p>"
				+ "<table><tr><td>a</td><td>b</td></tr></table></body></html>";

			// Title, style and script content are dropped, each paragraph becomes a line, entities
			// are decoded and table cells are joined by a tab.
			string text = _factory.ConvertString(html, "html", "txt");

			// Splitting on '\n' and trimming '\r' lets the check accept either line ending.
			string[] lines = text.Split('\n').Select(l => l.TrimEnd('\r')).ToArray();
			Assert.Equal(new[] { "Hello World", "Tom & Jerry", "a\tb" }, lines);
			// A head left open ends where the body starts.
			Assert.Equal("Body text", _factory.ConvertString("<head><title>T</title><body>Body text", "html", "txt"));
		}

		[Fact]
		public void HtmlToPdf_ThenAccumulate_HoldsThePagesOfBoth()
		{
			// The long text needs page breaks; the short one fits one page.
			string longText = string.Join(" ", Enumerable.Repeat("word", 2000));
			string pdfLong = _ToPdf("long.html", "<p>" + longText + "</p>");
			string pdfShort = _ToPdf("short.html", "<p>Short</p>");
			// The long PDF's page count is read before joining, so the expected total is that
			// count plus the single page of the short PDF.
			int longPages;
			using (PdfDocument doc = PdfReader.Open(pdfLong, PdfDocumentOpenMode.Import))
				longPages = doc.PageCount;

			string joined = File("joined.pdf");
			// The accumulator appends each PDF's pages in the order given and writes them all out
			// on Save.
			using (IAccumulator acc = Factory.GetAccumulator("pdf"))
			{
				acc.Append(ConvData.CreateFromFile(pdfLong));
				acc.Append(ConvData.CreateFromFile(pdfShort));
				acc.Save(joined);
			}

			// At least two pages proves that the long text really broke across pages.
			Assert.True(longPages >= 2);
			using (PdfDocument doc = PdfReader.Open(joined, PdfDocumentOpenMode.Import))
				Assert.Equal(longPages + 1, doc.PageCount);
		}

		[Fact]
		public void HtmlToMht_IsMultipartRelatedWithTheLinkedImage()
		{
			Directory.CreateDirectory(File("img"));
			System.IO.File.WriteAllBytes(File("img/dot.png"), new byte[] { 137, 80, 78, 71 });
			System.IO.File.WriteAllText(File("page.html"), "<html><body><p>Mail body</p><img src=\"img/dot.png\"></body></html>");

			string mht = File("page.mht");
			using (IConverter con = _factory.GetConverter("html", "mht"))
			using (IConvData result = con.Convert(ConvData.CreateFromFile(File("page.html"))))
				result.Save(mht);

			// The MHT body must be multipart/related, with the HTML as its root text part and the
			// image as the one other part.
			var related = Assert.IsType<MultipartRelated>(MimeMessage.Load(mht).Body);
			Assert.Contains("Mail body", ((TextPart) related.Root).Text);
			MimePart image = related.OfType<MimePart>().Single(p => p != related.Root);
			// Content-Location keeps the img's relative src exactly as written in the HTML.
			Assert.Equal("img/dot.png", image.ContentLocation.OriginalString);
		}

		[Fact]
		public void Zip_OfAFolder_HoldsItsFilesWithSubfolders()
		{
			string dir = File("tozip");
			Directory.CreateDirectory(System.IO.Path.Combine(dir, "sub"));
			System.IO.File.WriteAllText(System.IO.Path.Combine(dir, "a.txt"), "A");
			System.IO.File.WriteAllText(System.IO.Path.Combine(dir, "sub", "b.txt"), "B");

			string zipFile = File("out.zip");
			// The "*" source format takes no input data; the files come from properties. FileList
			// is an array value string, and ProcessSubfolders is the string form of true.
			IConverter con = _factory.GetConverter("*", "zip");
			con.Properties.SetPropertyValue("BasePath", dir);
			con.Properties.SetPropertyValue("FileList", Zaltenor.Toys.Property.ArrayToValueString(new[] { "*" }));
			con.Properties.SetPropertyValue("ProcessSubfolders", true.ToString());
			using (IConvData zip = con.Convert(null))
				zip.Save(zipFile);

			using (ZipArchive archive = new ZipArchive(System.IO.File.OpenRead(zipFile)))
			{
				// Subfolder entries use "/" separators; the names are sorted so that archive order
				// does not matter.
				Assert.Equal(new[] { "a.txt", "sub/b.txt" }, archive.Entries.Select(e => e.FullName).OrderBy(n => n));
				using (StreamReader r = new StreamReader(archive.GetEntry("sub/b.txt").Open()))
					Assert.Equal("B", r.ReadToEnd());
			}
		}

		/// <summary>
		/// Wraps the fragment in html and body tags, saves it under name, converts it to a PDF with
		/// the same base name and returns the PDF's path.
		/// </summary>
		private string _ToPdf(string name, string html)
		{
			System.IO.File.WriteAllText(File(name), "<html><body>" + html + "</body></html>");
			string pdf = File(System.IO.Path.ChangeExtension(name, ".pdf"));
			using (IConverter con = _factory.GetConverter("html", "pdf"))
			using (IConvData result = con.Convert(ConvData.CreateFromFile(File(name))))
				result.Save(pdf);
			return pdf;
		}
	}
}

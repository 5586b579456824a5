// Stand-in for DevExpress: DevExpress.XtraReports.UI, DevExpress.XtraPrinting (with .Preview).
// An XtraReport prints the text of the records in its DataSource: CreateDocument runs the Detail
// band once per record (BeforePrint of its rich-text controls; a visible XRPageBreak ends the
// page after the record) and keeps each bound rich text as plain text. Printing lays that text out
// on the pages of a PrintDocument; the preview (PrintPreviewFormEx) shows the same pages drawn as
// images, so it needs no printer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DevExpress.Drawing;
using DevExpress.Utils;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.Preview;

namespace DevExpress.XtraReports.UI
{
	public enum PageBreak { None, BeforeBandExceptFirstEntry }
	public enum XRRichTextStreamType { RtfText, HtmlText }

	public class XRControl : Component
	{
		public string Name { get; set; }
		public bool Visible { get; set; } = true;
		public SizeF SizeF { get; set; }
		public PointF LocationF { get; set; }
		public PointFloat LocationFloat { get { return new PointFloat(LocationF.X, LocationF.Y); } set { LocationF = new PointF(value.X, value.Y); } }
		public bool CanGrow { get; set; }
		public bool CanShrink { get; set; }
		public TextAlignment TextAlignment { get; set; }
		public XRBindingCollection DataBindings { get; } = new XRBindingCollection();

		public event CancelEventHandler BeforePrint;

		/// <summary>Raises BeforePrint; false when a handler cancelled printing this control.</summary>
		internal bool OnBeforePrint()
		{
			CancelEventArgs args = new CancelEventArgs();
			BeforePrint?.Invoke(this, args);
			return !args.Cancel;
		}
	}

	public class XRBindingCollection : Collection<XRBindingCollection.Binding>
	{
		public void Add(string propertyName, object dataSource, string dataMember)
		{
			Add(new Binding { PropertyName = propertyName, DataMember = dataMember });
		}

		public class Binding
		{
			internal string PropertyName;
			internal string DataMember;
		}
	}

	/// <summary>Rich text. Text and HTML files are turned into RTF; Rtf is what a record binds.</summary>
	public class XRRichText : XRControl
	{
		string _rtf = "";

		public Font Font { get; set; } = new Font("Times New Roman", 9.75f);

		public string Rtf { get { return _rtf; } set { _rtf = value ?? ""; } }

		public string Text
		{
			get { return RtfHelper.ToText(_rtf); }
			set { _rtf = RtfHelper.FromText(value ?? ""); }
		}

		public void LoadFile(string path, XRRichTextStreamType streamType)
		{
			string content = File.ReadAllText(path);
			if (streamType == XRRichTextStreamType.RtfText) Rtf = content;
			else Text = streamType == XRRichTextStreamType.HtmlText ? RtfHelper.HtmlToText(content) : content;
		}
	}

	public class XRPageBreak : XRControl { }

	public class XRControlStyle
	{
		public string Name { get; set; }
		public PaddingInfo Padding { get; set; }
	}

	public class XRControlStyleSheet : Collection<XRControlStyle>
	{
		public void AddRange(XRControlStyle[] styles) { foreach (XRControlStyle s in styles) Add(s); }
	}

	public class Band : Component
	{
		public string Name { get; set; }
		public float HeightF { get; set; }
		public PaddingInfo Padding { get; set; }
		public TextAlignment TextAlignment { get; set; }
		public Collection<XRControl> Controls { get; } = new Collection<XRControl>();
	}

	public class DetailBand : Band { }
	public class TopMarginBand : Band { }
	public class BottomMarginBand : Band { }
	public class GroupFooterBand : Band { public PageBreak PageBreak { get; set; } }

	public class GroupHeaderBand : Band
	{
		public Collection<GroupField> GroupFields { get; } = new Collection<GroupField>();
	}

	public class GroupField
	{
		public GroupField(string fieldName) { }
	}

	public class BandCollection : Collection<Band>
	{
		public void AddRange(Band[] bands) { foreach (Band b in bands) Add(b); }
	}

	public class XtraReport : Component, ISupportInitialize
	{
		readonly List<ReportBlock> _blocks = new List<ReportBlock>();
		// GenericTypographic's flags, in a format of its own: on Mono GenericTypographic is one shared
		// object, and Mono's DateTimePicker sets NoWrap on it for the whole process.
		static readonly StringFormat _layout = new StringFormat(StringFormatFlags.FitBlackBox | StringFormatFlags.LineLimit | StringFormatFlags.NoClip) { Trimming = StringTrimming.None };

		public XtraReport()
		{
			Bands = new BandCollection();
			StyleSheet = new XRControlStyleSheet();
			Margins = new DXMargins(100f, 100f, 100f, 100f);
			PaperKind = PaperKind.Letter;
			PrintingSystem = new PrintingSystemBase(this);
		}

		public BandCollection Bands { get; private set; }
		public XRControlStyleSheet StyleSheet { get; private set; }
		public string Version { get; set; }
		public DXMargins Margins { get; set; }
		public PaperKind PaperKind { get; set; }
		public string PaperName { get; set; }
		public bool Landscape { get; set; }
		public string PrinterName { get; set; }
		public PrintingSystemBase PrintingSystem { get; private set; }

		/// <summary>The records the Detail band prints, one by one.</summary>
		public object DataSource { get; set; }

		/// <summary>Page size in hundredths of an inch.</summary>
		public Size PageSize
		{
			get
			{
				Size size = PaperKind == PaperKind.A4 ? new Size(827, 1169) : PaperKind == PaperKind.Legal ? new Size(850, 1400) : new Size(850, 1100);
				return Landscape ? new Size(size.Height, size.Width) : size;
			}
		}

		/// <summary>Runs the Detail band for every record of DataSource and keeps the text to print.</summary>
		public void CreateDocument()
		{
			_blocks.Clear();
			DetailBand detail = Bands.OfType<DetailBand>().FirstOrDefault();
			IEnumerable records = DataSource is IListSource ? ((IListSource)DataSource).GetList() : DataSource as IEnumerable;
			if (detail == null || records == null) return;
			foreach (object record in records)
			{
				PropertyDescriptorCollection fields = TypeDescriptor.GetProperties(record);
				StringBuilder text = new StringBuilder();
				Font font = null;
				foreach (XRRichText rich in detail.Controls.OfType<XRRichText>().ToList())
				{
					if (!rich.Visible || !rich.OnBeforePrint()) continue;
					XRBindingCollection.Binding binding = rich.DataBindings.FirstOrDefault(b => b.PropertyName == "Rtf");
					string rtf = binding != null ? Convert.ToString(fields.Find(binding.DataMember, false)?.GetValue(record)) : rich.Rtf;
					text.Append(RtfHelper.ToText(rtf));
					font = font ?? rich.Font;
				}
				bool pageBreak = detail.Controls.OfType<XRPageBreak>().Any(b => b.Visible);
				_blocks.Add(new ReportBlock { Text = text.ToString(), Font = font, BreakAfter = pageBreak });
			}
		}

		/// <summary>A document printing the blocks kept by CreateDocument.</summary>
		internal PrintDocument CreatePrintDocument()
		{
			PrintDocument document = new PrintDocument { DocumentName = PrintingSystem.Document.Name ?? "" };
			if (!string.IsNullOrEmpty(PrinterName)) document.PrinterSettings.PrinterName = PrinterName;
			document.DefaultPageSettings.Landscape = Landscape;
			// The printer's paper of the report's size, as the preview shows it.
			Size paper = Landscape ? new Size(PageSize.Height, PageSize.Width) : PageSize;
			PaperSize size = document.PrinterSettings.PaperSizes.Cast<PaperSize>().FirstOrDefault(p => Math.Abs(p.Width - paper.Width) <= 1 && Math.Abs(p.Height - paper.Height) <= 1);
			if (size != null) document.DefaultPageSettings.PaperSize = size;
			document.DefaultPageSettings.Margins = new Margins((int)Margins.Left, (int)Margins.Right, (int)Margins.Top, (int)Margins.Bottom);
			int block = 0, offset = 0;
			document.BeginPrint += (s, e) => { block = 0; offset = 0; };
			document.PrintPage += (s, e) =>
			{
				// Mono's printer surface places and sizes text in points whatever the page unit. At
				// 0.72 point a unit the page is drawn in hundredths of an inch, as MarginBounds and
				// the preview are. (The same Graphics serves every page.) Its line spacing differs,
				// so the text is measured as the preview measures it, on a 100 dpi image.
				e.Graphics.PageUnit = GraphicsUnit.Point;
				e.Graphics.ResetTransform();
				e.Graphics.ScaleTransform(0.72f, 0.72f);
				using (Bitmap image = new Bitmap(1, 1))
				{
					image.SetResolution(100f, 100f);
					using (Graphics measure = Graphics.FromImage(image))
						e.HasMorePages = RenderPage(e.Graphics, measure, e.MarginBounds, ref block, ref offset);
				}
			};
			return document;
		}

		/// <summary>The pages as images at 100 dpi (one pixel per hundredth of an inch), so they can be
		/// previewed without a printer.</summary>
		internal List<Bitmap> RenderPages()
		{
			List<Bitmap> pages = new List<Bitmap>();
			Size size = PageSize;
			RectangleF area = RectangleF.FromLTRB(Margins.Left, Margins.Top, size.Width - Margins.Right, size.Height - Margins.Bottom);
			int block = 0, offset = 0;
			bool more = true;
			while (more && pages.Count < 1000)
			{
				Bitmap page = new Bitmap(size.Width, size.Height);
				page.SetResolution(100f, 100f);
				using (Graphics g = Graphics.FromImage(page))
				{
					g.Clear(Color.White);
					more = RenderPage(g, g, area, ref block, ref offset);
				}
				pages.Add(page);
			}
			return pages;
		}

		/// <summary>Draws one page from (block, offset) on, laid out as measured on measure, and moves
		/// them on; true while text is left. A record printed with its page break visible ends its
		/// page.</summary>
		bool RenderPage(Graphics g, Graphics measure, RectangleF area, ref int block, ref int offset)
		{
			float top = area.Top;
			while (block < _blocks.Count)
			{
				ReportBlock b = _blocks[block];
				string rest = b.Text.Substring(offset);
				Font font = b.Font ?? SystemFonts.DefaultFont;
				SizeF room = new SizeF(area.Width, area.Bottom - top);
				int chars, lines;
				measure.MeasureString(rest, font, room, _layout, out chars, out lines);
				if (chars == 0 && rest.Length > 0 && top > area.Top) break;
				chars = Math.Max(chars, Math.Min(1, rest.Length));
				string part = rest.Substring(0, chars);
				g.DrawString(part, font, Brushes.Black, new RectangleF(area.Left, top, area.Width, room.Height), _layout);
				top += measure.MeasureString(part, font, (int)area.Width, _layout).Height;
				offset += chars;
				if (offset < b.Text.Length) break;
				block++;
				offset = 0;
				if (b.BreakAfter) break;
			}
			return block < _blocks.Count;
		}

		void ISupportInitialize.BeginInit() { }
		void ISupportInitialize.EndInit() { }

		class ReportBlock
		{
			public string Text;
			public Font Font;
			public bool BreakAfter;
		}
	}

	/// <summary>Preview and print helpers of a report.</summary>
	public static class XtraReportPreviewExtensions
	{
		/// <summary>Asks for a printer, then prints; false when the user cancelled.</summary>
		public static bool? PrintDialog(this XtraReport report)
		{
			using (PrintDocument document = report.CreatePrintDocument())
			using (System.Windows.Forms.PrintDialog dialog = new System.Windows.Forms.PrintDialog { Document = document })
			{
				if (dialog.ShowDialog() != DialogResult.OK) return false;
				document.Print();
				return true;
			}
		}

		/// <summary>Prints on the named printer, or the default one for an empty name.</summary>
		public static void Print(this XtraReport report, string printerName)
		{
			using (PrintDocument document = report.CreatePrintDocument())
			{
				if (!string.IsNullOrEmpty(printerName)) document.PrinterSettings.PrinterName = printerName;
				document.Print();
			}
		}

		public static void ShowRibbonPreviewDialog(this XtraReport report)
		{
			using (PrintPreviewFormEx form = new PrintPreviewFormEx(report))
				form.ShowDialog();
		}
	}

	public class ReportPrintTool
	{
		public ReportPrintTool(XtraReport report, bool createDocument)
		{
			if (createDocument) report.CreateDocument();
		}
	}

	/// <summary>Plain text from RTF and HTML, and RTF from plain text.</summary>
	static class RtfHelper
	{
		internal static string ToText(string rtf)
		{
			if (string.IsNullOrEmpty(rtf) || !rtf.TrimStart().StartsWith(@"{\rtf", StringComparison.Ordinal)) return rtf ?? "";
			using (RichTextBox box = new RichTextBox())
			{
				box.Rtf = rtf;
				return box.Text;
			}
		}

		internal static string FromText(string text)
		{
			StringBuilder rtf = new StringBuilder(@"{\rtf1\ansi\deff0{\fonttbl{\f0 Courier New;}}\f0 ");
			foreach (char c in text.Replace("\r\n", "\n"))
			{
				if (c == '\\' || c == '{' || c == '}') rtf.Append('\\').Append(c);
				else if (c == '\n') rtf.Append(@"\par ");
				else if (c == '\t') rtf.Append(@"\tab ");
				else if (c > 127) rtf.Append(@"\u").Append((int)(short)c).Append('?');
				else rtf.Append(c);
			}
			return rtf.Append('}').ToString();
		}

		internal static string HtmlToText(string html)
		{
			string text = Regex.Replace(html, @"<(script|style|head)[^>]*>.*?</\1\s*>", "", RegexOptions.Singleline | RegexOptions.IgnoreCase);
			text = Regex.Replace(text, @"\s+", " ");
			text = Regex.Replace(text, @"<(br|/p|/div|/tr|/h[1-6]|/li|/table)\b[^>]*>", "\n", RegexOptions.IgnoreCase);
			text = Regex.Replace(text, @"<(td|th)\b[^>]*>", "\t", RegexOptions.IgnoreCase);
			text = WebUtility.HtmlDecode(Regex.Replace(text, "<[^>]*>", ""));
			return Regex.Replace(text, @"[ \t]*\n[ \t]*", "\n").Trim();
		}
	}
}

namespace DevExpress.XtraPrinting
{
	public enum PrintingSystemCommand { HighlightEditingFields, PrintDirect, Print, Customize, StopPageBuilding }
	public enum CommandVisibility { None }
	public enum TextAlignment { TopLeft }

	public class PaddingInfo
	{
		public PaddingInfo(int left, int right, int top, int bottom, float dpi) { }
	}

	public class MarginsChangeEventArgs : EventArgs { }

	/// <summary>The printing side of a report: its document name, page settings and which preview
	/// commands are offered.</summary>
	public class PrintingSystemBase
	{
		readonly XtraReports.UI.XtraReport _report;
		readonly HashSet<PrintingSystemCommand> _hidden = new HashSet<PrintingSystemCommand>();

		internal PrintingSystemBase(XtraReports.UI.XtraReport report)
		{
			_report = report;
			Document = new DocumentInfo();
		}

		public DocumentInfo Document { get; private set; }

		public Margins PageMargins
		{
			get { return new Margins((int)_report.Margins.Left, (int)_report.Margins.Right, (int)_report.Margins.Top, (int)_report.Margins.Bottom); }
		}

		public PageSettingsInfo PageSettings { get { return new PageSettingsInfo(_report); } }

		public void SetCommandVisibility(PrintingSystemCommand[] commands, CommandVisibility visibility)
		{
			foreach (PrintingSystemCommand c in commands)
			{
				if (visibility == CommandVisibility.None) _hidden.Add(c);
				else _hidden.Remove(c);
			}
		}

		/// <summary>Print and PrintDirect print the report (with and without the dialog).</summary>
		public void ExecCommand(PrintingSystemCommand command, object[] args)
		{
			if (command == PrintingSystemCommand.Print) XtraReports.UI.XtraReportPreviewExtensions.PrintDialog(_report);
			else if (command == PrintingSystemCommand.PrintDirect) XtraReports.UI.XtraReportPreviewExtensions.Print(_report, _report.PrinterName);
		}

		internal bool IsShown(PrintingSystemCommand command) { return !_hidden.Contains(command); }

		public class DocumentInfo
		{
			public string Name { get; set; }
		}

		public class PageSettingsInfo
		{
			internal PageSettingsInfo(XtraReports.UI.XtraReport report)
			{
				PaperKind = report.PaperKind;
				PaperName = report.PaperName;
				Landscape = report.Landscape;
			}

			public PaperKind PaperKind { get; private set; }
			public string PaperName { get; private set; }
			public bool Landscape { get; private set; }
		}
	}
}

namespace DevExpress.XtraPrinting.Preview
{
	/// <summary>The pages of a report, one under the other.</summary>
	public class PrintControl : FlowLayoutPanel
	{
		readonly List<Bitmap> _pages;
		float _zoom = 0.75f;

		internal PrintControl(PrintingSystemBase printingSystem, List<Bitmap> pages)
		{
			PrintingSystem = printingSystem;
			_pages = pages;
			FlowDirection = FlowDirection.TopDown;
			WrapContents = false;
			AutoScroll = true;
			BackColor = SystemColors.AppWorkspace;
			foreach (Bitmap page in pages)
				Controls.Add(new PictureBox { Image = page, SizeMode = PictureBoxSizeMode.Zoom, Margin = new Padding(10), BorderStyle = BorderStyle.FixedSingle });
			Zoom = _zoom;
		}

		internal PrintingSystemBase PrintingSystem { get; private set; }

		internal float Zoom
		{
			get { return _zoom; }
			set
			{
				_zoom = Math.Max(0.1f, Math.Min(4f, value));
				foreach (PictureBox box in Controls.OfType<PictureBox>())
					box.Size = new Size((int)(box.Image.Width * _zoom), (int)(box.Image.Height * _zoom));
			}
		}

		public void ExecCommand(PrintingSystemCommand command, object[] args)
		{
			PrintingSystem.ExecCommand(command, args);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing) foreach (Bitmap page in _pages) page.Dispose();
			base.Dispose(disposing);
		}
	}

	/// <summary>Preview window: the pages, zoom and print (only while the report's printing system
	/// offers it). It needs no printer.</summary>
	public class PrintPreviewFormEx : Form
	{
		internal PrintPreviewFormEx(XtraReports.UI.XtraReport report)
		{
			PrintingSystem = report.PrintingSystem;
			Text = string.IsNullOrEmpty(PrintingSystem.Document.Name) ? "Preview" : PrintingSystem.Document.Name;
			Size = new Size(800, 700);
			StartPosition = FormStartPosition.CenterParent;
			PrintControl = new PrintControl(PrintingSystem, report.RenderPages()) { Dock = DockStyle.Fill };
			ToolStrip bar = new ToolStrip { GripStyle = ToolStripGripStyle.Hidden };
			if (PrintingSystem.IsShown(PrintingSystemCommand.Print))
				bar.Items.Add("Print", null, (s, e) => PrintingSystem.ExecCommand(PrintingSystemCommand.Print, null));
			bar.Items.Add("+", null, (s, e) => PrintControl.Zoom *= 1.25f);
			// A plain "-" would be taken for a separator.
			bar.Items.Add("\u2212", null, (s, e) => PrintControl.Zoom /= 1.25f);
			bar.Items.Add("Close", null, (s, e) => Close());
			Controls.Add(PrintControl);
			Controls.Add(bar);
		}

		public PrintingSystemBase PrintingSystem { get; private set; }
		public PrintControl PrintControl { get; private set; }
	}
}

// Stand-in for DevExpress: DevExpress.XtraRichEdit (RichEditControl on a RichTextBox) and
// DevExpress.XtraVerticalGrid (VGridControl on a PropertyGrid). View, ruler and layout options are
// accepted and have no effect; hidden scroll bars are switched off.
using System;
using System.IO;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraRichEdit
{
	public enum RichEditViewType { PrintLayout, Simple }
	public enum DocumentLayoutUnit { Document, Pixel }
	public enum DocumentFormat { Undefined, PlainText, Rtf }
	public enum RichEditRulerVisibility { Auto, Hidden }
	public enum RichEditScrollbarVisibility { Auto, Hidden }

	public delegate void HyperlinkClickEventHandler(object sender, HyperlinkClickEventArgs e);

	public class HyperlinkClickEventArgs : EventArgs
	{
		internal HyperlinkClickEventArgs(string uri) { Hyperlink = new HyperlinkInfo(uri); }

		public HyperlinkInfo Hyperlink { get; private set; }

		public class HyperlinkInfo
		{
			internal HyperlinkInfo(string uri) { NavigateUri = uri; }

			public string NavigateUri { get; private set; }
		}
	}

	public class RichEditControl : RichTextBox
	{
		BorderStyles _borderStyle;

		public RichEditControl()
		{
			Options = new RichEditOptions(this);
			Views = new RichEditViews();
		}

		/// <summary>The document as RTF; text that is not RTF is shown as it is.</summary>
		public string RtfText
		{
			get { return Rtf; }
			set
			{
				if (value != null && value.TrimStart().StartsWith(@"{\rtf", StringComparison.Ordinal)) Rtf = value;
				else Text = value;
			}
		}
		public RichEditViewType ActiveViewType { get; set; }
		public DocumentLayoutUnit LayoutUnit { get; set; }
		public RichEditOptions Options { get; private set; }
		public RichEditViews Views { get; private set; }

		public new BorderStyles BorderStyle
		{
			get { return _borderStyle; }
			set { _borderStyle = value; base.BorderStyle = value == BorderStyles.NoBorder ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle; }
		}

		/// <summary>Raised after LoadDocument has read a file.</summary>
		public event EventHandler DocumentLoaded;

		public event HyperlinkClickEventHandler HyperlinkClick;

		public void LoadDocument(string fileName, DocumentFormat documentFormat)
		{
			// Undefined is read as plain text here, whereas DevExpress works out the format from
			// the file itself.
			if (documentFormat == DocumentFormat.Rtf) LoadFile(fileName, RichTextBoxStreamType.RichText);
			else Text = File.ReadAllText(fileName);
			DocumentLoaded?.Invoke(this, EventArgs.Empty);
		}

		protected override void OnLinkClicked(LinkClickedEventArgs e)
		{
			base.OnLinkClicked(e);
			HyperlinkClick?.Invoke(this, new HyperlinkClickEventArgs(e.LinkText));
		}

		internal void ApplyScrollBars()
		{
			bool h = Options.HorizontalScrollbar.Visibility != RichEditScrollbarVisibility.Hidden;
			bool v = Options.VerticalScrollbar.Visibility != RichEditScrollbarVisibility.Hidden;
			ScrollBars = h && v ? RichTextBoxScrollBars.Both : h ? RichTextBoxScrollBars.Horizontal : v ? RichTextBoxScrollBars.Vertical : RichTextBoxScrollBars.None;
		}

		public class RichEditOptions
		{
			internal RichEditOptions(RichEditControl owner)
			{
				DocumentSaveOptions = new SaveOptions();
				HorizontalRuler = new RulerOptions();
				VerticalRuler = new RulerOptions();
				HorizontalScrollbar = new ScrollbarOptions(owner);
				VerticalScrollbar = new ScrollbarOptions(owner);
				Fields = new FieldOptions();
				MailMerge = new MailMergeOptions();
			}

			public SaveOptions DocumentSaveOptions { get; private set; }
			public RulerOptions HorizontalRuler { get; private set; }
			public RulerOptions VerticalRuler { get; private set; }
			public ScrollbarOptions HorizontalScrollbar { get; private set; }
			public ScrollbarOptions VerticalScrollbar { get; private set; }
			public FieldOptions Fields { get; private set; }
			public MailMergeOptions MailMerge { get; private set; }
		}

		public class SaveOptions { public DocumentFormat CurrentFormat { get; set; } }
		public class RulerOptions { public RichEditRulerVisibility Visibility { get; set; } }
		/// <summary>
		/// These settings are stored and ignored here; in DevExpress they change how fields format
		/// dates and whether mail merge keeps the last paragraph.
		/// </summary>
		public class FieldOptions { public bool UseCurrentCultureDateTimeFormat { get; set; } }
		public class MailMergeOptions { public bool KeepLastParagraph { get; set; } }

		public class ScrollbarOptions
		{
			readonly RichEditControl _owner;
			RichEditScrollbarVisibility _visibility;

			internal ScrollbarOptions(RichEditControl owner) { _owner = owner; }

			public RichEditScrollbarVisibility Visibility
			{
				get { return _visibility; }
				set { _visibility = value; _owner.ApplyScrollBars(); }
			}
		}

		public class RichEditViews
		{
			internal RichEditViews() { DraftView = new ViewOptions(); SimpleView = new ViewOptions(); }

			public ViewOptions DraftView { get; private set; }
			public ViewOptions SimpleView { get; private set; }
		}

		public class ViewOptions { public System.Drawing.Color BackColor { get; set; } }
	}
}

namespace DevExpress.XtraVerticalGrid
{
	/// <summary>Vertical grid of properties.</summary>
	public class VGridControl : PropertyGrid { }
}

// Stands in for the WebView2 browser control (Microsoft.Web.WebView2.WinForms): a read-only text box
// that shows the text of the page its CoreWebView2 navigated to. ZoomFactor scales the font. No script
// runs; a mouse press raises WebMessageReceived with the messages the mousedown listeners would post
// for that press (see CoreWebView2.PressMessages; the page's only on a link's text), and a left click
// on a link navigates there (NavigationStarting first), as a browser does.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Web.WebView2.Core;

namespace Microsoft.Web.WebView2.WinForms
{
	public class CoreWebView2CreationProperties
	{
	}

	public class WebView2 : Control, ISupportInitialize
	{
		private readonly TextBox _text;
		private double _zoomFactor = 1;
		private Uri _source;
		private List<PageLink> _links = new List<PageLink>();

		public WebView2()
		{
			_text = new TextBox
			{
				Multiline = true,
				ReadOnly = true,
				WordWrap = true,
				ScrollBars = ScrollBars.Vertical,
				BorderStyle = BorderStyle.None,
				BackColor = Color.White,
				Dock = DockStyle.Fill,
				// An empty menu: no text-box edit menu over the page (a browser's default menu is not offered).
				ContextMenu = new ContextMenu(),
			};
			_text.MouseDown += _Text_MouseDown;
			_text.MouseClick += _Text_MouseClick;
			Controls.Add(_text);
		}

		public event EventHandler<CoreWebView2InitializationCompletedEventArgs> CoreWebView2InitializationCompleted;
		public event EventHandler<CoreWebView2NavigationCompletedEventArgs> NavigationCompleted;
		public event EventHandler<CoreWebView2WebMessageReceivedEventArgs> WebMessageReceived;
		public event EventHandler<EventArgs> ZoomFactorChanged;

		/// <summary>
		/// Null until EnsureCoreWebView2Async or setting Source creates it.
		/// </summary>
		[Browsable(false)]
		public CoreWebView2 CoreWebView2 { get; private set; }

		public CoreWebView2CreationProperties CreationProperties { get; set; }

		public Color DefaultBackgroundColor
		{
			get { return _text.BackColor; }
			set { _text.BackColor = value; }
		}

		/// <summary>
		/// The page's text is shown at the control's font size times this factor.
		/// </summary>
		public double ZoomFactor
		{
			get { return _zoomFactor; }
			set
			{
				if (value <= 0)
					throw new ArgumentOutOfRangeException(nameof(value));
				if (value == _zoomFactor)
					return;
				_zoomFactor = value;
				_ApplyZoom();
				ZoomFactorChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Setting it creates the core when needed and navigates there.
		/// </summary>
		public Uri Source
		{
			get { return _source; }
			set
			{
				_source = value;
				EnsureCoreWebView2Async();
				CoreWebView2.Navigate(value.AbsoluteUri);
			}
		}

		/// <summary>
		/// Creates the core on the first call and raises CoreWebView2InitializationCompleted; completes
		/// at once.
		/// </summary>
		public Task EnsureCoreWebView2Async(CoreWebView2Environment environment = null)
		{
			if (CoreWebView2 == null)
			{
				CoreWebView2 = new CoreWebView2(_Display);
				CoreWebView2InitializationCompleted?.Invoke(this, new CoreWebView2InitializationCompletedEventArgs(true));
			}
			return Task.CompletedTask;
		}

		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}

		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);
			_ApplyZoom();
		}

		private void _ApplyZoom()
		{
			_text.Font = new Font(Font.FontFamily, (float)(Font.Size * _zoomFactor), Font.Style);
			// Mono gives a text box the height of one line when its font changes; layout docks it again.
			PerformLayout();
		}

		/// <summary>The link whose text is under point (in the text box), or null.</summary>
		private PageLink _LinkAt(Point point)
		{
			if (_text.TextLength == 0)
				return null;
			// The nearest caret place is given, also for a point beside the text: the character under
			// the point is the one after it or before it, if any is.
			int index = Math.Min(_text.GetCharIndexFromPosition(point), _text.TextLength - 1);
			if (index > 0 && _text.GetPositionFromCharIndex(index).X > point.X)
				index--;
			Point at = _text.GetPositionFromCharIndex(index);
			Size size = TextRenderer.MeasureText(_text.Text.Substring(index, 1), _text.Font, Size.Empty, TextFormatFlags.NoPadding);
			if (point.X < at.X || point.X >= at.X + size.Width || point.Y < at.Y || point.Y >= at.Y + size.Height)
				return null;
			return _links.FirstOrDefault(l => index >= l.Start && index < l.Start + l.Length);
		}

		private void _Text_MouseDown(object sender, MouseEventArgs e)
		{
			if (CoreWebView2 == null)
				return;
			int button = e.Button == MouseButtons.Left ? 1 : e.Button == MouseButtons.Middle ? 2 : e.Button == MouseButtons.Right ? 3 : 0;
			Point point = PointToClient(_text.PointToScreen(e.Location));
			foreach (string json in CoreWebView2.PressMessages(button, point, _LinkAt(e.Location)).ToList())
				WebMessageReceived?.Invoke(this, new CoreWebView2WebMessageReceivedEventArgs { WebMessageAsJson = json });
		}

		private void _Text_MouseClick(object sender, MouseEventArgs e)
		{
			PageLink link = e.Button == MouseButtons.Left && CoreWebView2 != null ? _LinkAt(e.Location) : null;
			string uri = link == null ? null : CoreWebView2.Resolve(link.Href);
			if (uri != null)
				CoreWebView2.Navigate(uri);
		}

		private void _Display(string text, List<PageLink> links)
		{
			if (InvokeRequired)
			{
				Invoke(new Action<string, List<PageLink>>(_Display), text, links);
				return;
			}
			_links = links;
			_text.Text = text;
			_text.Select(0, 0);
			NavigationCompleted?.Invoke(this, new CoreWebView2NavigationCompletedEventArgs());
		}
	}
}

// Stands in for the WebView2 browser control (Microsoft.Web.WebView2.WinForms): a read-only text box
// that shows the text of the page its CoreWebView2 navigated to. ZoomFactor scales the font.
using System;
using System.ComponentModel;
using System.Drawing;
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
			};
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

		private void _Display(string text)
		{
			if (InvokeRequired)
			{
				Invoke(new Action<string>(_Display), text);
				return;
			}
			_text.Text = text;
			_text.Select(0, 0);
			NavigationCompleted?.Invoke(this, new CoreWebView2NavigationCompletedEventArgs());
		}
	}
}

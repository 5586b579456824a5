using System;
using System.Windows.Forms;
using DevExpress.XtraBars;
using Zaltenor.Toys;

namespace Zaltenor.Forms
{
	/// <summary>
	/// Base of the application's forms: takes the texts of the current language when it loads and
	/// again whenever the language changes (LocalizerContext.EventUpdate).
	/// </summary>
	public class BaseForm : DevExpress.XtraEditors.XtraForm
	{
		bool _closeByEscape;

		public BaseForm()
		{
			LocalizerContext.EventUpdate += _LocalizerContext_EventUpdate;
		}

		/// <summary>The form's bar manager, for controls that put their items on the form's bars.</summary>
		public BarManager GlobalBarManager { get; set; }

		/// <summary>Escape closes the form with DialogResult.Cancel.</summary>
		public bool CloseByEscape
		{
			get { return _closeByEscape; }
			set
			{
				_closeByEscape = value;
				if (value)
					KeyPreview = true;
			}
		}

		/// <summary>Sets the texts of the form from the Localizer fields.</summary>
		protected virtual void _UpdateLocalization()
		{
		}

		/// <summary>Opens a link in the desktop's browser.</summary>
		protected void GotoURL(string url)
		{
			try
			{
				ShellExecute.Open(url);
			}
			catch (Exception exc)
			{
				Tracer.TraceException(exc, url, true, ErrorLevel.Error);
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			if (!DesignMode)
				_UpdateLocalization();
			base.OnLoad(e);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (_closeByEscape && e.KeyCode == Keys.Escape && e.Modifiers == Keys.None)
			{
				e.Handled = true;
				DialogResult = DialogResult.Cancel;
				Close();
				return;
			}
			base.OnKeyDown(e);
		}

		protected override void Dispose(bool disposing)
		{
			LocalizerContext.EventUpdate -= _LocalizerContext_EventUpdate;
			base.Dispose(disposing);
		}

		void _LocalizerContext_EventUpdate(object sender, EventArgs e)
		{
			if (IsDisposed)
				return;
			if (InvokeRequired)
				BeginInvoke(new MethodInvoker(_UpdateLocalization));
			else
				_UpdateLocalization();
		}
	}
}

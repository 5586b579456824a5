using System;
using System.Windows.Forms;
using Zaltenor.Toys;

namespace Zaltenor.Forms
{
	/// <summary>
	/// Base of the application's user controls: takes the texts of the current language when it
	/// loads and again whenever the language changes (LocalizerContext.EventUpdate).
	/// </summary>
	public class BaseControl : DevExpress.XtraEditors.XtraUserControl
	{
		public BaseControl()
		{
			LocalizerContext.EventUpdate += _LocalizerContext_EventUpdate;
		}

		/// <summary>Sets the texts of the control from the Localizer fields.</summary>
		protected virtual void _UpdateLocalization()
		{
		}

		protected override void OnLoad(EventArgs e)
		{
			if (!DesignMode)
				_UpdateLocalization();
			base.OnLoad(e);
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

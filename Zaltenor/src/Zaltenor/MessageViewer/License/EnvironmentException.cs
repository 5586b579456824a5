using DevExpress.XtraEditors.Controls;

using Zaltenor.Toys;

using Localizer = Zaltenor.MV.Localizer;

namespace Zaltenor.MessageViewer.License
{
	/// <summary>
	/// LicProtector environment exception class.
	/// </summary>
	internal class EnvironmentException : System.Exception
	{
		/// <summary>
		/// Default caption, kept by the constructors that take no caption argument.
		/// </summary>
		private string _caption = Localizer.DefaultErrorCaption;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="from"></param>
		public EnvironmentException(System.Exception from)
			: base(from.Message, from)
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="caption"></param>
		/// <param name="from"></param>
		public EnvironmentException(string caption, System.Exception from)
			: base(from.Message, from)
		{
			_caption = caption;
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="err"></param>
		public EnvironmentException(string err)
			: base(err, null)
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="caption"></param>
		/// <param name="err"></param>
		public EnvironmentException(string caption, string err)
			: base(err, null)
		{
			_caption = caption;
		}

		/// <summary>
		/// Caption.
		/// </summary>
		public string Caption
		{
			get
			{
				return _caption;
			}
		}

		/// <summary>
		/// Show error and returns;
		/// </summary>
		public void Show()
		{
			// Only displays the warning; the exception is not rethrown.
			_ShowError();
		}

		private void _ShowError()
		{
			// Shows "caption:", a blank line, then the message; the window title is the DevExpress
			// localized error caption, not this caption.
			NotifyBox.ShowWarning(_caption + ":" + System.Environment.NewLine + System.Environment.NewLine + Message, DevExpress.XtraEditors.Controls.Localizer.Active.GetLocalizedString(StringId.CaptionError));
		}
	}
}

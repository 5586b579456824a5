using System;
using System.Drawing;
using System.Windows.Forms;

namespace Zaltenor.Forms
{
	/// <summary>
	/// A running-bar window with a caption, a changing description and a Cancel button, shown
	/// while a background job runs; the job's owner closes it.
	/// </summary>
	public class WaitForm : BaseForm
	{
		readonly Label _labelCaption = new Label();
		readonly Label _labelDescription = new Label();
		readonly ProgressBar _progressBar = new ProgressBar();
		readonly Button _buttonCancel = new Button();
		readonly string _caption;

		public WaitForm(string caption)
		{
			_caption = caption;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			ControlBox = false;
			MaximizeBox = false;
			MinimizeBox = false;
			StartPosition = FormStartPosition.CenterParent;
			// The caption is set before the size, as a caption bar appearing later takes its height off the client area.
			_UpdateLocalization();
			ClientSize = new Size(420, 116);

			_labelCaption.SetBounds(12, 10, 396, 20);
			_labelCaption.Font = new Font(Font, FontStyle.Bold);
			_labelDescription.SetBounds(12, 32, 396, 20);
			_labelDescription.AutoEllipsis = true;
			_progressBar.SetBounds(12, 56, 396, 18);
			_progressBar.Style = ProgressBarStyle.Marquee;
			_buttonCancel.SetBounds(320, 82, 88, 26);
			_buttonCancel.Click += _ButtonCancel_Click;
			Controls.AddRange(new Control[] { _labelCaption, _labelDescription, _progressBar, _buttonCancel });
		}

		/// <summary>Cancel pressed.</summary>
		public event EventHandler Cancel;

		/// <summary>The line under the caption, e.g. the file being read.</summary>
		public string Description
		{
			get { return _labelDescription.Text; }
			set { _labelDescription.Text = value; }
		}

		protected override void _UpdateLocalization()
		{
			Text = _labelCaption.Text = string.IsNullOrEmpty(_caption) ? Localizer.Wait_Caption : _caption;
			_buttonCancel.Text = Toys.Localizer.Cancel;
		}

		void _ButtonCancel_Click(object sender, EventArgs e)
		{
			_buttonCancel.Enabled = false;
			Cancel?.Invoke(this, EventArgs.Empty);
		}
	}
}

using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Zaltenor.Toys;

namespace Zaltenor.Forms
{
	/// <summary>Raised by the Cancel button of a ProgressForm; the form stays open until its owner closes it.</summary>
	public class CancelOperationKeepProgressFormEventArgs : EventArgs
	{
	}

	/// <summary>
	/// Shows the progress of an operation that runs on the UI thread: text, bar, elapsed and
	/// remaining time, and a Cancel button. Each Progress call lets the window handle pending
	/// input, so Cancel is seen while the operation runs. A Delayed form appears only when the
	/// operation has lasted DelayTime.
	/// </summary>
	public class ProgressForm : BaseForm
	{
		static readonly TimeSpan DelayTime = TimeSpan.FromMilliseconds(700);

		readonly System.Action _cancelAction;
		readonly Label _labelText = new Label();
		readonly ProgressBar _progressBar = new ProgressBar();
		readonly Label _labelTime = new Label();
		readonly Button _buttonCancel = new Button();
		Stopwatch _delayWatch;
		IWin32Window _owner;
		bool _canceled;

		public ProgressForm() : this(string.Empty, null)
		{
		}

		public ProgressForm(string text) : this(text, null)
		{
		}

		/// <param name="text">Caption of the window</param>
		/// <param name="cancelAction">Called when Cancel is pressed, after the Cancel event</param>
		public ProgressForm(string text, System.Action cancelAction)
		{
			_cancelAction = cancelAction;
			Delayed = true;

			Text = text;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			ControlBox = false;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(420, 122);

			_labelText.SetBounds(12, 10, 396, 20);
			_labelText.AutoEllipsis = true;
			_progressBar.SetBounds(12, 36, 396, 20);
			_labelTime.SetBounds(12, 62, 396, 18);
			_buttonCancel.SetBounds(320, 88, 88, 26);
			_buttonCancel.Enabled = false;
			_buttonCancel.Click += _ButtonCancel_Click;
			Controls.AddRange(new Control[] { _labelText, _progressBar, _labelTime, _buttonCancel });
		}

		/// <summary>Cancel pressed.</summary>
		public event EventHandler<CancelOperationKeepProgressFormEventArgs> Cancel;

		/// <summary>The Cancel button can be pressed.</summary>
		public bool CancelEnabled
		{
			get { return _buttonCancel.Enabled; }
			set { _buttonCancel.Enabled = value && !_canceled; }
		}

		/// <summary>Show waits until the operation has lasted DelayTime (true by default).</summary>
		public bool Delayed { get; set; }

		public new void Show()
		{
			Show(null);
		}

		public new void Show(IWin32Window owner)
		{
			if (Delayed)
			{
				_owner = owner;
				_delayWatch = Stopwatch.StartNew();
				return;
			}
			_ShowNow(owner);
		}

		public void Progress(ProgressStatus status)
		{
			if (status == null)
				return;
			if (InvokeRequired)
			{
				BeginInvoke(new Action<ProgressStatus>(Progress), status);
				return;
			}
			_SetProgress(status.Total, status.Step, status.Text);
			_labelTime.Text = string.Format(Localizer.Progress_Time, status.ElapsedTimeString, status.RemainingTimeString);
			_Pump();
		}

		/// <summary>ProgressStatusEventArgs handler; answers Canceled once Cancel was pressed.</summary>
		public void Progress(object sender, ProgressStatusEventArgs e)
		{
			Progress(e.Status);
			if (_canceled)
				e.Canceled = true;
		}

		/// <summary>Shows step of total with text; true when Cancel was pressed.</summary>
		public bool Progress(int total, int step, string text)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new Func<int, int, string, bool>(Progress), total, step, text);
				return _canceled;
			}
			_SetProgress(total, step, text);
			_Pump();
			return _canceled;
		}

		void _SetProgress(long total, long step, string text)
		{
			if (IsDisposed)
				return;
			if (_delayWatch != null && _delayWatch.Elapsed >= DelayTime)
				_ShowNow(_owner);
			_labelText.Text = text ?? string.Empty;
			_progressBar.Maximum = (int)Math.Max(1, Math.Min(total, int.MaxValue));
			_progressBar.Value = (int)Math.Max(0, Math.Min(step, _progressBar.Maximum));
		}

		void _ShowNow(IWin32Window owner)
		{
			_delayWatch = null;
			if (Visible || IsDisposed)
				return;
			if (owner != null)
				base.Show(owner);
			else
				base.Show();
			Refresh();
		}

		/// <summary>Lets the window repaint and see a Cancel click.</summary>
		void _Pump()
		{
			if (Visible)
			{
				Update();
				Toys.Context.Yield();
			}
		}

		protected override void _UpdateLocalization()
		{
			_buttonCancel.Text = _canceled ? Localizer.Progress_Canceling : Toys.Localizer.Cancel;
		}

		void _ButtonCancel_Click(object sender, EventArgs e)
		{
			if (_canceled)
				return;
			_canceled = true;
			_buttonCancel.Enabled = false;
			_UpdateLocalization();
			Cancel?.Invoke(this, new CancelOperationKeepProgressFormEventArgs());
			_cancelAction?.Invoke();
		}
	}
}

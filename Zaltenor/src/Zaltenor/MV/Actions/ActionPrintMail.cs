/*
 * Prints or previews a collection of mail items through one PrintingManager shared by all
 * instances. DoWork clears what the manager holds from an earlier run and feeds it every item
 * between Begin and End. It then shows a preview or prints, unless the user cancelled.
 */
using System;
using System.Collections.Generic;
using Toys = Zaltenor.Toys;

namespace Zaltenor.MV.Actions
{
	using Forms = Zaltenor.Forms;
	using Mail = Zaltenor.Mail;

	class ActionPrintMail : Toys.Action
	{
		static Detail.PrintingManager _manager;
		ICollection<Mail.IMailItem> _items;

		bool _preview = true;
		bool _printDialog = true;

		public ActionPrintMail(ICollection<Mail.IMailItem> items)
			: base(Localizer.Action_PrintMail_Name, Localizer.Action_PrintMail_Description)
		{
			OnlySingle = true;
			_items = items;
		}

		public bool ShowPreview
		{
			get { return _preview; }
			set { _preview = value; }
		}

		public bool ShowPrintDialog
		{
			get { return _printDialog; }
			set { _printDialog = value; }
		}

		public string PrinterName
		{
			get { return Manager.PrinterName; }
			// A null or empty value leaves the previous printer in place.
			set { if (!string.IsNullOrEmpty(value)) Manager.PrinterName = value; }
		}

		protected static Detail.PrintingManager Manager
		{
			get
			{
				string _dateFormat = "MM/dd/yyyy hh:mm:ss tt";
				bool _showLocalTime = true;

				_dateFormat = AppContext.Settings.DateFormat;

				// The date format is read on every access, but only the first access builds the
				// manager with it, so later settings changes do not reach it.
				if (null == _manager) _manager = new Detail.PrintingManager(_dateFormat, _showLocalTime);
				return _manager;
			}
		}

		protected override void DoWork()
		{
			if (_items.Count > 0)
			{
				Forms.ProgressForm _progress;
				if (Toys.Context.ConsoleMode)
				{
					_progress = null;
				}
				else
				{
					_progress = new Forms.ProgressForm();
					_progress.Delayed = false;
				}

				try
				{
					// Only an existing manager is cleared; the Manager getter creates one when
					// needed.
					if (null != _manager) _manager.Clear();

					Manager.Begin();

					if (_progress != null)
					{
						_progress.CancelEnabled = true;
						_progress.Cancel += new EventHandler<Forms.CancelOperationKeepProgressFormEventArgs>(_Progress_Cancel);
						_progress.Show();
					}

					int i = 0;
					foreach (Mail.IMailItem msg in _items)
					{
						if (_progress != null)
						{
							// Steps are counted from 0, so the first item reports step 0 of Count.
							_progress.Progress(_items.Count, i++, msg.Header.Subject);
						}

						// Canceled is checked after the progress update, so a cancel stops before
						// the next item is added.
						if (Canceled) break;
						Manager.AddMail(msg);
						// Each item is disposed right after it is added, so callers must not use
						// the items after this action runs.
						msg.Dispose();
					}

					// End also runs after a cancel, because the loop only breaks.
					Manager.End();
				}
				finally
				{
					if (_progress != null)
					{
						_progress.Cancel -= new EventHandler<Forms.CancelOperationKeepProgressFormEventArgs>(_Progress_Cancel);
						_progress.Close();
					}
					Toys.Context.ReleaseAllReferences();
				}

				// run print code
				if (!Canceled)
				{
					if (ShowPreview) Manager.PrintPreview();
					else Manager.Print(ShowPrintDialog);
				}
			}
		}

		private void _Progress_Cancel(object sender, EventArgs e)
		{
			Canceled = true;
		}
	}
}

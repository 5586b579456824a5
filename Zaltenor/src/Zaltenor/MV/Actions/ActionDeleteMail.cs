/*
 * Deletes the mail files behind a set of links after the user confirms, with a cancellable
 * progress form. Each file goes either to the recycle bin or is removed permanently. A link whose
 * source is a PST, OST or MBox container stops the whole run with a message.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MailDexLib = Zaltenor.MailDex.Lib;
using Toys = Zaltenor.Toys;

namespace Zaltenor.MV.Actions
{
	using Mail = Zaltenor.Mail;
	using Forms = Zaltenor.Forms;

	class ActionDeleteMail : Toys.Action
	{
		ICollection<Mail.MailLink> _items;
		bool _withRecycleBin = true;

		public ActionDeleteMail(ICollection<Mail.MailLink> items, bool withRecycleBin)
			: base(Localizer.Action_DeleteMail_Name, Localizer.Action_DeleteMail_Description)
		{
			_items = items;
			_withRecycleBin = withRecycleBin;
		}

		protected override void DoWork()
		{
			if (_items.Count > 0)
			{
				// Only a No answer cancels; the question offers just Yes and No.
				if (Zaltenor.Toys.NotifyBox.ShowQuestion(
					string.Format(Localizer.Action_DeleteMail_Ask, _items.Count),
					System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.No)
				{
					Canceled = true;
					return;
				}

				Forms.ProgressForm _Progress = new Forms.ProgressForm();
				_Progress.CancelEnabled = true;
				_Progress.Delayed = false;
				_Progress.Show();

				try
				{
					int counter = 0;

					// Files handled before a container link is met stay deleted, because the stop
					// does not roll them back.
					foreach (Mail.MailLink link in _items)
					{
						counter++;

						if (link.SourceFormat == Mail.MailFileFormat.PstFile
							|| link.SourceFormat == Mail.MailFileFormat.OstFile
							|| link.SourceFormat == Mail.MailFileFormat.MBox)
						{
							Zaltenor.Toys.NotifyBox.ShowQuestion(Zaltenor.MV.Localizer.Action_DeleteMail_NotSingle,
								System.Windows.Forms.MessageBoxButtons.OK);

							Canceled = true;
							return;
						}

						try
						{
							// Readers held on the path are released before the delete. A failure
							// for one file is traced, and the loop goes on to the next file.
							MailDexLib.Util.MailReaderManager.Instance.ReleaseReaders(link.SourcePath);
							if (_withRecycleBin)
							{
								// OnlyErrorDialogs shows the shell dialog only when the delete
								// fails; the other branch removes the file without the recycle
								// bin.
								Microsoft.VisualBasic.FileIO.FileSystem.DeleteFile(link.SourcePath,
									Microsoft.VisualBasic.FileIO.UIOption.OnlyErrorDialogs,
									Microsoft.VisualBasic.FileIO.RecycleOption.SendToRecycleBin);
							}
							else
							{
								System.IO.File.Delete(link.SourcePath);
							}
						}
						catch (Exception exc)
						{
							Toys.Tracer.TraceException(exc, true, Toys.ErrorLevel.Error);
						}

						// A true return from Progress ends the loop and leaves the remaining files
						// in place.
						if (_Progress.Progress(_items.Count, counter, link.SourcePath))
						{
							break;
						}
					}
				}
				finally
				{
					_Progress.Close();
				}
			}
		}
	}
}

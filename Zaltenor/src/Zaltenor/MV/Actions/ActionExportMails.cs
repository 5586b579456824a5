/*
 * Exports a list of mail items through a named export profile, either with console output or with
 * a cancellable progress form. DoWork looks up the profile, copies the stored property overrides
 * onto it, and picks the console or windowed path. Both paths build an ExportManager from the
 * application's date format, timeout and thread count. Both unhook their event handlers once the
 * export ends.
 */
using System;
using System.Collections.Generic;
using Toys = Zaltenor.Toys;
using Export = Zaltenor.Export;

namespace Zaltenor.MV.Actions
{
	using Forms = Zaltenor.Forms;
	using Mail = Zaltenor.Mail;

	class ActionExportMails : Toys.Action
	{
		List<Mail.IMailItem> mailItems;
		string exportProfileName = String.Empty;
		Dictionary<string, string> exportProperties = new Dictionary<string, string>();
		string _outputDir = string.Empty;

		public ActionExportMails(List<Mail.IMailItem> items, string outputDir)
			: base(Localizer.Action_ExportMails_Name, Localizer.Action_ExportMails_Description)
		{
			mailItems = items;
			_outputDir = outputDir;
		}

		public string ExportProfileName
		{
			get { return exportProfileName; }
			set { exportProfileName = value; }
		}

		protected override void DoWork()
		{
			Export.ExportProfile profile = null;
			if (!string.IsNullOrEmpty(exportProfileName))
			{
				profile = Export.ExportManager.GetProfile(exportProfileName);
				// An unknown profile name leaves profile null, and the overrides are not applied
				// anywhere.
				if (profile != null)
				{
					foreach (KeyValuePair<string, string> prop in exportProperties)
					{
						profile.SetProperty(prop.Key, prop.Value);
					}
				}
			}

			// In console mode a missing profile throws an error; in windowed mode it makes the
			// action do nothing.
			if (Toys.Context.ConsoleMode)
			{
				if (profile == null)
					throw new Toys.ErrorException("Export engine initialization error: Unable to find profile " + exportProfileName);

				DoExportConsole(profile);
			}
			else if (profile != null)
			{
				DoExport(profile);
			}
		}

		private void ConsoleProgress(object sender, Toys.ProgressStatusEventArgs args)
		{
			// The percentage is rounded half up: step 1 of 3 gives 33.33, plus 0.5, cast to 33,
			// while step 2 of 3 gives 66.67 and prints 67.
			float prc = (float)args.Status.Step / (float)args.Status.Total * 100f;
			Console.WriteLine("{0,3:D}% {1}", (int)(prc + .5f), args.Status.Text);
		}

		private bool DoExportConsole(Export.ExportProfile profile)
		{
			bool _retVal = false;

			Export.ExportManager exportEngine = new Export.ExportManager(AppContext.DateFormat, AppContext.ExportTimeout, AppContext.ExportThreadsCount);
			exportEngine.OutputDir = _outputDir;
			exportEngine.ExportProgress += new EventHandler<Toys.ProgressStatusEventArgs>(ConsoleProgress);

			try
			{
				exportEngine.DoExport(mailItems, profile);
				_retVal = true;
			}
			catch (Toys.CancelException)
			{
				Console.WriteLine("Canceled");
				_retVal = false;
			}
			catch (Exception exc)
			{
				// The failure is printed, so the console run does not look like a finished export.
				Toys.Tracer.TraceException(exc, true, Toys.ErrorLevel.Error);
			}
			finally
			{
				// Removing a newly built delegate works because delegates compare equal when
				// target and method match.
				exportEngine.ExportProgress -= new EventHandler<Toys.ProgressStatusEventArgs>(ConsoleProgress);
			}

			// The result is false after a cancel or any other exception, and true only when
			// DoExport returned normally.
			return _retVal;
		}

		private bool DoExport(Export.ExportProfile profile)
		{
			bool _retVal = false;

			using (Forms.ProgressForm _Progress = new Forms.ProgressForm(MV.Localizer.Action_ExportMails_Progress))
			{
				_Progress.CancelEnabled = true;
				_Progress.Delayed = false;
				_Progress.Show(Toys.Context.MainForm);

				Export.ExportManager exportEngine = new Export.ExportManager(
					AppContext.DateFormat, AppContext.ExportTimeout, AppContext.ExportThreadsCount);

				// Engine progress drives the form, and the form's cancel calls the engine's
				// StopExport. Both links are undone in finally, before the using block disposes
				// the form.
				exportEngine.ExportProgress += new EventHandler<Toys.ProgressStatusEventArgs>(_Progress.Progress);
				_Progress.Cancel += new EventHandler<Forms.CancelOperationKeepProgressFormEventArgs>(exportEngine.StopExport);

				try
				{
					exportEngine.DoExport(mailItems, profile);
					_retVal = true;
				}
				catch (Toys.CancelException)
				{
					// A cancel is not traced, unlike other failures, and only makes the result
					// false.
					_retVal = false;
				}
				catch (Exception exc)
				{
					Toys.Tracer.TraceException(exc);
				}
				finally
				{
					_Progress.Cancel -= new EventHandler<Forms.CancelOperationKeepProgressFormEventArgs>(exportEngine.StopExport);
					exportEngine.ExportProgress -= new EventHandler<Toys.ProgressStatusEventArgs>(_Progress.Progress);
				}
			} // using (Forms.ProgressForm _Progress

			return _retVal;
		}

		private void ExportProgress(object sender, Toys.ProgressStatusEventArgs e)
		{
			if (NeedToReport)
			{
				Progress.Total = e.Status.Total;
				Progress.Step = e.Status.Step;
				Progress.Text = "Export progress [ " + Progress.Step.ToString() + " of " + Progress.Total.ToString() + " done ] ";
				if (!ReportProgress()) e.Canceled = true;
			}
		}
	}
}

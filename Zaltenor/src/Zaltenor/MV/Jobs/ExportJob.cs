/*
 * Runs an export of a list of mail headers through an ExportManager as a background job. Progress
 * from the export goes to the BackgroundWorker passed to Run, and cancellation from that worker
 * goes back to the export.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;

using Zaltenor.Toys;
using Zaltenor.Mail;
using Zaltenor.Export;

namespace Zaltenor.MV.Jobs
{
	class ExportJob : IJob
	{
		#region PUBLIC_METHODS

		/// <summary>
		/// Конструктор
		/// </summary>
		public ExportJob(ExportProfile aProfile, List<MailHeader> mailItems)
		{
			items = mailItems;
			profile = aProfile;
		}

		/// <summary>
		/// Остановить обработку
		/// </summary>
		public void Stop()
		{
			if (this.export != null)
				this.export.StopExport(this, EventArgs.Empty);
		}

		/// <summary>
		/// Выполнить задачу
		/// </summary>
		public bool Run(BackgroundWorker bgw)
		{
			bool result = false;

			bgWorker = bgw;

			// The manager is created on the first Run and reused later, so the progress handler is
			// attached once.
			if (export == null)
			{
				export = new ExportManager(AppContext.DateFormat, AppContext.ExportTimeout, AppContext.ExportThreadsCount);
				export.ExportProgress += new EventHandler<ProgressStatusEventArgs>(Progress);
			}

			try
			{
				// Headers are turned into a mail collection before they are handed to the export.
				var theList = Helper.GetMailCollectionFromHeaders(items);

				export.DoExport(theList, profile);
				result = true;
				// References are released only after a successful export.
				Context.ReleaseAllReferences();
				
			}
			catch (CancelException)
			{
				result = false;
			}
			catch (Exception ex)
			{
				Tracer.TraceException(ex, true, ErrorLevel.Error);
				result = false;
			}
			finally
			{
				// EventFinished fires after success, cancellation or failure alike.
				if (EventFinished != null)
					EventFinished();
			}

			bgWorker = null;
			
			return result;
		}

		/// <summary>
		/// Optional callback raised at the end of every Run.
		/// </summary>
		public System.Action EventFinished;

		#endregion //PUBLIC_METHODS

		#region PRIVATE_METHODS

		/// <summary>
		/// Ignored outside Run, when bgWorker is null. On a cancellation request it stops the
		/// export and marks the event cancelled instead of reporting progress.
		/// </summary>
		private void Progress(object sender, ProgressStatusEventArgs e)
		{
			if (bgWorker == null)
				return;
			
			if (bgWorker.CancellationPending)
			{
				if (this.export != null)
				{
					this.export.StopExport(this, EventArgs.Empty);
					e.Canceled = true;
				}
			}
			else
			{
				// The status percent becomes the worker's progress, and the whole event is passed
				// as user state.
				bgWorker.ReportProgress(e.Status.Percent, e);
			}
		}

		#endregion //PRIVATE_METHODS

		#region PRIVATE_FIELDS

		private List<MailHeader> items;
		private ExportProfile profile;

		private BackgroundWorker bgWorker = null;
		private ExportManager export;
		#endregion //PRIVATE_FIELDS
	}
}

/*
 * Contract for the main viewer module: the shown mail, status access, the mail list, explorer
 * folder positioning, and scheduling of background jobs.
 */
namespace Zaltenor.MV.Interfaces
{
	public interface IViewer : Zaltenor.Mail.IAppModule
	{
		Zaltenor.Mail.MailHeader ShownMail { get; }

		IViewerStatus ViewerStatus { get; }

		Zaltenor.Mail.IMailTable MailList { get; }

		void SetExplorerFolderPosition(string folder, bool showItem);

		void RestoreLastFolderPosition();

		void ScheduleJob(Zaltenor.MV.Jobs.IJob job);
	}
}

/*
 * Contract for a job run on a BackgroundWorker, plus a header callback delegate; ActionSearchMails
 * treats a true Run result as success.
 */
using System.ComponentModel;

namespace Zaltenor.MV.Jobs
{
	delegate void HeaderAction(Zaltenor.Mail.MailHeader header, bool addToFound);

	public interface IJob
	{
		bool Run(BackgroundWorker bgWorker);

		void Stop();
	}
}

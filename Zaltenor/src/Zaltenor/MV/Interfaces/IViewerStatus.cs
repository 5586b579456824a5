/*
 * Status bar contract: action text and image, progress from a total and step or from a status
 * object, temporary or lasting info text, and action status.
 */
using System.Drawing;

namespace Zaltenor.MV.Interfaces
{
	public interface IViewerStatus
	{
		string StatusActionText { get; set; }

		Image StatusActionImage { get; set; }

		void SetProgressStatus(long total, long step);

		void SetStatusInfoText(string text, bool temporary);

		void SetProgressStatus(Zaltenor.Toys.ProgressStatus status);

		void SetActionStatus(Zaltenor.Toys.Action action);
	}
}

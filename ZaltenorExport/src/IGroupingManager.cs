using Zaltenor.Mail;

namespace Zaltenor.Export
{
	/// <summary>
	/// Places exported items: the relative place (path without extension) of a mail and of its
	/// attachments. Next is called once per item, after its place is taken.
	/// </summary>
	internal interface IGroupingManager
	{
		string GetPlaceForItem(MailItem item);

		string GetPlaceForAttachments(string place);

		void Next();
	}
}

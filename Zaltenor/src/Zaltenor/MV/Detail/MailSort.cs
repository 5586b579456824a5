/*
 * Fields a mail list can be sorted by, with None as zero, and ascending or descending order.
 */
namespace Zaltenor.MV.Detail
{
	public enum MailSortBy : int
	{
		None = 0,
		From = 1,
		To = 2,
		CC = 3,
		BCC = 4,
		Subject = 5,
		SubmitTime = 6,
		ReceivedTime = 7,
		HasAttachments = 8,
		Size = 9,
		File = 10,
		InternalPath = 11,
		SourceFormat = 12
	}

	public enum MailSortOrder : int
	{
		Asc = 0,
		Des = 1
	}
}

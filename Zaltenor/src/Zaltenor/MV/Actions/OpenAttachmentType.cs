/*
 * Ways to handle an attachment: open, open with, save, save as, or save all.
 */
namespace Zaltenor.MV.Actions
{
	public enum OpenAttachmentType : int
	{
		Open = 0,
		OpenWith = 1,
		Save = 2,
		SaveAs = 3,
		SaveAll = 4
	}
}

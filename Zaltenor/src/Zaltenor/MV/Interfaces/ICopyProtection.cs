/*
 * A license that also decides whether attachments may be saved.
 */
namespace Zaltenor.MV.Interfaces
{
	interface ICopyProtection : Zaltenor.LP.ILicense
	{
		bool AllowAttachmentSave();
	}
}

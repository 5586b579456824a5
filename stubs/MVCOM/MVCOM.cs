// Stands in for the interop types of the COM message viewer control (MVCOM) that the AxHost wrapper
// in AxMVCOM calls. There is no COM on Mono: these types only let the wrapper compile.
namespace MVCOM
{
	/// <summary>
	/// The mail shown by the control.
	/// </summary>
	public interface MailItem
	{
	}

	public interface IMessageViewerCtl
	{
		MailItem MailItem { get; set; }
		uint AdjustedHeight { get; }
		string LocalizationStrings { get; set; }
		bool PopupMenuVisible { get; set; }
		bool PlainTextBody { get; set; }
		void PrintOut(bool vWithDialog);
		void Clear();
		void ExportEMF(string fileName);
		void PrintOutEx(bool vWithDialog, object browser);
	}
}

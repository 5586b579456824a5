/*
 * Small enums, an empty event args class with its handler delegate, and a mail display form
 * interface used by the ribbon UI.
 */
using System.ComponentModel;

namespace Zaltenor.MV.Ribbon
{
	enum ContactGender : int
	{
		Male = 0,
		Female = 1
	}

	enum ContactTitle : int
	{
		None = 0,
		Dr = 1,
		Miss = 2,
		Mr = 3,
		Mrs = 4,
		Ms = 5,
		Prof = 6
	}

	class DataSourceChangedEventArgs : System.EventArgs { }

	delegate void DataSourceChangedEventHandler(object sender, DataSourceChangedEventArgs e);

	enum DialogRole : int
	{
		New = 0,
		Edit = 1
	}

	enum FlagStatus : int
	{
		Today = 0,
		Tomorrow = 1,
		ThisWeek = 2,
		NextWeek = 3,
		NoDate = 4,
		Custom = 5,
		Completed = 6
	}

	public interface IMailDisplayForm
	{
		Zaltenor.Mail.IMailItem MailItem { get; }

		IContainer Components { get; }

		/// <summary>
		/// The display form gives callers its WebView2 control alongside the mail item and its
		/// components container.
		/// </summary>
		Microsoft.Web.WebView2.WinForms.WebView2 WebView2 { get; }
	}

	[System.Flags]
	enum MailFolder : int
	{
		/// <summary>
		/// All is zero, the empty combination. The other values are single bits, so they can be
		/// combined.
		/// </summary>
		All = 0,
		Announcements = 1,
		ASP = 2,
		WinForms = 4,
		IDETools = 8,
		Frameworks = 16
	}

	enum MailType : int
	{
		Inbox = 0,
		Deleted = 1,
		Sent = 2,
		Draft = 3
	}

	enum ProgressType : int
	{
		None = 0,
		/// <summary>
		/// Both values are single bits, so the two kinds can be held together in one value.
		/// </summary>
		RetrievingAndDisplayingSearchResults = 2,
		RetrivingAndDisplayingSelectionMailItems = 4
	}

	enum TaskCategory : int
	{
		HouseChores = 0,
		Shopping = 1,
		Office = 2
	}

	enum TaskStatus : int
	{
		NotStarted = 0,
		InProgress = 1,
		Completed = 2,
		WaitingOnSomeoneElse = 3,
		Deferred = 4
	}
}

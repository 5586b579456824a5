using System.IO;
using System.Windows.Forms;
using Zaltenor.Mail;
using Zaltenor.Toys;

namespace Zaltenor.MV.Actions
{
	/// <summary>
	/// Saves the mails into a folder the user picks: a single mail file as a copy of its file, a
	/// mail of a container (PST, OST, MBOX) as an EML file, each named after its subject; a name
	/// already taken gets an index.
	/// </summary>
	class ActionSaveMail : Zaltenor.Toys.Action
	{
		MailLink[] _links;

		public ActionSaveMail(MailLink[] links)
			: base(Localizer.BarItemLoc_SaveMail, Localizer.BarItemLoc_SaveMail_Desc)
		{
			_links = links;
			CanBeCanceled = true;
		}

		protected override void DoWork()
		{
			if (_links == null || _links.Length == 0)
				return;

			using (FolderBrowserDialog dlg = new FolderBrowserDialog())
			{
				dlg.SelectedPath = AppContext.Settings.LastOpenFolder;
				if (dlg.ShowDialog(Context.MainForm) != DialogResult.OK)
					return;

				Detail.MailCollection mails = new Detail.MailCollection();
				foreach (MailLink link in _links)
				{
					// A header is kept as it is; a bare link has its header read first.
					if (link is MailHeader)
						mails.Add((MailHeader)link);
					else
						mails.Add(link);
				}

				Progress.Total = mails.Count;
				foreach (IMailItem item in mails)
				{
					Progress.Text = item.Header.Subject;
					SaveItem(item, Folders.GetUniquePathWithIndex(Path.Combine(dlg.SelectedPath, item.Header.FileNameForSaving)));
					Progress.Step++;
					if (!ReportProgressIfNeeded())
						break;
				}
			}
		}

		/// <summary>Writes the mail to path (see MailItem.CopyTo) and releases it.</summary>
		internal static void SaveItem(IMailItem item, string path)
		{
			using (item)
			{
				(item as MailItem ?? new MailItem(item.Header)).CopyTo(path);
			}
		}
	}
}

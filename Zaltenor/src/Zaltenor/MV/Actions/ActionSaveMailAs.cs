using System.IO;
using System.Windows.Forms;
using Zaltenor.Mail;
using Zaltenor.Toys;

namespace Zaltenor.MV.Actions
{
	/// <summary>
	/// Saves one mail to a file the user names: a single mail file as a copy of its file, a mail of
	/// a container (PST, OST, MBOX) as an EML file.
	/// </summary>
	class ActionSaveMailAs : Zaltenor.Toys.Action
	{
		MailHeader _header;

		public ActionSaveMailAs(MailHeader header)
			: base(Localizer.BarItemLoc_SaveMailAs, Localizer.BarItemLoc_SaveMailAs_Desc)
		{
			_header = header;
		}

		protected override void DoWork()
		{
			if (_header == null)
				return;

			string ext = Path.GetExtension(_header.FileNameForSaving);
			using (SaveFileDialog dlg = new SaveFileDialog())
			{
				dlg.FileName = _header.FileNameForSaving;
				dlg.DefaultExt = ext;
				dlg.Filter = ext.TrimStart('.').ToUpperInvariant() + " files (*" + ext + ")|*" + ext + "|All files (*.*)|*.*";
				dlg.InitialDirectory = AppContext.Settings.LastOpenFolder;
				if (dlg.ShowDialog(Context.MainForm) != DialogResult.OK)
					return;

				ActionSaveMail.SaveItem(new MailItem(_header), dlg.FileName);
			}
		}
	}
}

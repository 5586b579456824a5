using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Zaltenor.Export;
using Zaltenor.Mail;
using Zaltenor.MV.Detail;
using Zaltenor.SmartFormats;
using Zaltenor.Toys;

namespace Zaltenor.MV.Actions
{
	/// <summary>
	/// Add to PDF: the mails are converted to PDF by the first export profile of the Pdf method and
	/// their pages appended to a PDF file the user picks (created when it does not exist).
	/// </summary>
	class ActionPdfAdd : Zaltenor.Toys.Action
	{
		MailCollection _items;

		public ActionPdfAdd(MailCollection items)
			: base(Localizer.BarItemLoc_ExportAdd2Pdf, Localizer.BarItemLoc_ExportAdd2Pdf_Desc)
		{
			_items = items;
			CanBeCanceled = true;
		}

		protected override void DoWork()
		{
			using (SaveFileDialog dlg = new SaveFileDialog())
			{
				dlg.Filter = "PDF files (*.pdf)|*.pdf";
				dlg.DefaultExt = ".pdf";
				dlg.OverwritePrompt = false;
				dlg.InitialDirectory = AppContext.Settings.LastOpenFolder;
				if (dlg.ShowDialog(Context.MainForm) != DialogResult.OK)
					return;

				AppendTo(dlg.FileName);
			}
		}

		/// <summary>Appends the pages of the mails to the PDF file path.</summary>
		internal void AppendTo(string path)
		{
			ExportProfile profile = _GetPdfProfile();
			if (profile == null)
				throw new ErrorException(string.Format("No export profile with Method=\"Pdf\" in {0}", ExportManager.ConfigPath));

			// All the mails go into one PDF in a temp folder, in their order.
			string tmp = TempFolder.CreateFolder();
			try
			{
				profile.SetProperty(Export.Const.ALLINONE, "True");
				profile.SetProperty("Store", "Folder");
				profile.SetProperty(Export.Const.Zip, "False");
				profile.SetProperty("Store.SingleFileName", "mails.pdf");

				ExportManager exportEngine = new ExportManager(AppContext.DateFormat, AppContext.ExportTimeout, AppContext.ExportThreadsCount);
				exportEngine.OutputDir = tmp;
				exportEngine.ExportProgress += _ExportProgress;
				exportEngine.DoExport(new List<IMailItem>(_items), profile);

				using (IAccumulator accumulator = Factory.GetAccumulator("pdf"))
				{
					if (File.Exists(path))
						accumulator.Append(ConvData.CreateFromFile(path));
					accumulator.Append(ConvData.CreateFromFile(Path.Combine(tmp, "mails.pdf")));
					accumulator.Save(path);
				}
			}
			finally
			{
				TempFolder.CleanUp(tmp);
			}
		}

		private static ExportProfile _GetPdfProfile()
		{
			foreach (string name in ExportManager.Profiles)
			{
				ExportProfile profile = ExportManager.GetProfile(name);
				if (profile != null && string.Equals(profile.Method, "Pdf", StringComparison.OrdinalIgnoreCase))
					return profile;
			}
			return null;
		}

		private void _ExportProgress(object sender, ProgressStatusEventArgs e)
		{
			Progress.Total = e.Status.Total;
			Progress.Step = e.Status.Step;
			Progress.Text = e.Status.Text;
			if (!ReportProgress())
				e.Canceled = true;
		}
	}
}

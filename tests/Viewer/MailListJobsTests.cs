/*
 * Checks the search and the actions on listed mails against a FakeViewer installed as the
 * application's viewer. The search tests fill a folder with EML, MSG and MBOX files and a PST in a
 * subfolder. They set the SearchForm's options, mask and start date, run ActionSearchMails without
 * showing the dialog, and compare what lands in the viewer's list. SearchJob is checked for
 * leaving the folder's containers closed when its options say so. Save and delete run on headers
 * listed by an OpenFolder job. A date-format change is pushed to a live MailListControl, and Stop
 * with CancelAsync at the first progress report must end a 1500-file folder read before every file
 * is listed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using MimeKit;
using Xunit;
using Zaltenor.Mail;
using Zaltenor.MailDex.Lib.Util;
using Zaltenor.MV.Actions;
using Zaltenor.MV.Controls;
using Zaltenor.MV.Controls.MailList;
using Zaltenor.MV.Detail;
using Zaltenor.MV.Forms;
using Zaltenor.MV.Jobs;
using Zaltenor.MV.Mail;
using Zaltenor.Toys;

namespace Zaltenor.Tests.Viewer
{
	/// <summary>The search dialog: its file types, containers, case, regular expression and dates.</summary>
	public class SearchDialogTests : ViewerFolder
	{
		/// <summary>What the dialog's Search button sets for a text in the Search tab.</summary>
		const SearchOptions Text = SearchOptions.Search | SearchOptions.IncludeBody;

		/// <summary>
		/// Each row gives the mask, the options, an optional start date, the subjects expected
		/// outside the PST and the number of PST hits. With the date 2024-06-01 only the June mail
		/// "Lunch" is kept. The PST is only reached with IncludeSubfolders, and its 10 sample mails
		/// match "apache" only while IncludePst is unset.
		/// </summary>
		[Theory]
		[InlineData("invoice", Text, null, new[] { "Invoice 42", "Payment" }, 0)]
		[InlineData("Invoice", Text | SearchOptions.RegEx | SearchOptions.MatchCase, null, new[] { "Invoice 42" }, 0)]
		// Without a regular expression the mask is plain text: "|" is no alternation.
		[InlineData("invoice|lunch", Text, null, new string[0], 0)]
		// A set Include bit is an unticked box: EML files, or containers (the MBOX and the PST), are left out.
		[InlineData("invoice|first", Text | SearchOptions.RegEx | SearchOptions.IncludeEml, null, new[] { "First", "Payment" }, 0)]
		[InlineData("invoice|first", Text | SearchOptions.RegEx | SearchOptions.IncludePst, null, new[] { "Invoice 42", "Payment" }, 0)]
		[InlineData("invoice|first|lunch", Text | SearchOptions.RegEx, "2024-06-01", new[] { "Lunch" }, 0)]
		[InlineData("apache", Text | SearchOptions.IncludeSubfolders, null, new string[0], 10)]
		[InlineData("apache", Text | SearchOptions.IncludeSubfolders | SearchOptions.IncludePst, null, new string[0], 0)]
		public void SearchDialog_KeepsTheMailsItsOptionsAllow(string mask, SearchOptions options, string from, string[] expected, int inPst)
		{
			WriteEml("a.eml", "Invoice 42", "See the numbers", new DateTime(2024, 3, 5, 12, 0, 0, DateTimeKind.Utc));
			WriteMsg("b.msg", "Payment", "The invoice is paid");
			WriteEml("c.eml", "Lunch", "At noon", new DateTime(2024, 6, 1, 12, 0, 0, DateTimeKind.Utc));
			WriteMbox("d.mbox");
			string pst = CopySamplePst(System.IO.Path.Combine("sub", "sample.pst"));
			// The search puts its hits into this viewer's List, which the asserts read.
			FakeViewer viewer = new FakeViewer().Install();

			SynchronizationContext old = SynchronizationContext.Current;
			// The action runs under a Windows Forms context, and the finally block restores the
			// earlier one for later tests on this thread.
			SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
			try
			{
				using (var dialog = new SearchForm(null))
				{
					// As the Search button leaves the dialog while the search runs.
					dialog.IsExtendedSearch = true;
					// As the comments above the rows say, a set Include bit is an unticked box and
					// leaves that kind of file out.
					dialog.Options = options;
					dialog.Mask = mask;
					if (from != null)
						((DateEdit)typeof(SearchForm).GetField("_dateEditStart", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog)).DateTime = DateTime.Parse(from);
					// With ShowDialog false, the action searches Path with the values already set
					// on the dialog instead of showing it.
					new ActionSearchMails(Path, viewer.List, dialog) { ShowDialog = false }.Run();
				}
			}
			finally
			{
				SynchronizationContext.SetSynchronizationContext(old);
				// The PST readers opened by the search are released even when the search throws.
				MailReaderManager.Instance.ReleaseReaders(pst);
			}

			// Hits outside the PST are compared as sorted subjects, so the search order does not
			// matter.
			Assert.Equal(expected.OrderBy(s => s), viewer.List.Where(h => h.SourcePath != pst).Select(h => h.Subject).OrderBy(s => s));
			Assert.Equal(inPst, viewer.List.Count(h => h.SourcePath == pst));
		}
	}

	/// <summary>The folder scan of a search leaves the containers in the folder closed when told to.</summary>
	public class SearchJobTests : ViewerFolder
	{
		[Fact]
		public void SearchJob_WithoutContainers_OpensNoContainerOfTheFolder()
		{
			WriteEml("a.eml", "Invoice 42", "See the numbers", DateTime.UtcNow);
			WriteMbox("d.mbox");

			// With default parameters all 3 mails are found: the EML and the two mails of the
			// MBOX.
			Assert.Equal(3, RunJob(new SearchJob(Path, false, null, new SearchParams())).Count);
			var withoutContainers = new SearchParams { options = SearchOptions.DontSearchInSubMailContainers };
			// DontSearchInSubMailContainers keeps the MBOX closed, so only the EML remains.
			Assert.Equal(new[] { "Invoice 42" }, RunJob(new SearchJob(Path, false, null, withoutContainers)).Select(h => h.Subject));
		}
	}

	/// <summary>Save and delete of the selected mails.</summary>
	public class SaveAndDeleteTests : ViewerFolder
	{
		public SaveAndDeleteTests()
		{
			Context.ConsoleMode = true;
		}

		[Fact]
		public void Save_CopiesAMailFile_AndWritesAContainerMailAsEml()
		{
			string eml = WriteEml("a.eml", "Quarterly", "Numbers", DateTime.UtcNow);
			WriteMbox("box.mbox");
			System.IO.Directory.CreateDirectory(File("out"));

			// Each header is saved under its FileNameForSaving, which gives Quarterly.eml,
			// First.eml and Second.eml in out.
			foreach (MailHeader header in RunJob(new OpenFolder(Path, false)))
				ActionSaveMail.SaveItem(new MailItem(header), File("out/" + header.FileNameForSaving));

			// A mail that is a file on its own is copied byte for byte.
			Assert.Equal(System.IO.File.ReadAllBytes(eml), System.IO.File.ReadAllBytes(File("out/Quarterly.eml")));
			// A mail from the MBOX is written out as an EML that MimeKit can read back with its
			// sender and body.
			MimeMessage first = MimeMessage.Load(File("out/First.eml"));
			Assert.Equal("ann@example.com", first.From.Mailboxes.Single().Address);
			Assert.Contains("First body", first.TextBody);
			Assert.True(System.IO.File.Exists(File("out/Second.eml")));
		}

		[Fact]
		public void Delete_RemovesAMailFile_ButNoMailOfAContainer()
		{
			string eml = WriteEml("a.eml", "Quarterly", "Numbers", DateTime.UtcNow);
			string mbox = WriteMbox("box.mbox");
			MailTable table = RunJob(new OpenFolder(Path, false));

			var delete = new ActionDeleteMail(new MailLink[] { table.Single(h => h.SourcePath == eml) }, false);
			delete.Run();
			// Deleting the EML is not canceled and removes the file.
			Assert.False(delete.Canceled);
			Assert.False(System.IO.File.Exists(eml));

			delete = new ActionDeleteMail(new MailLink[] { table.First(h => h.SourcePath == mbox) }, false);
			delete.Run();
			// Deleting a mail inside the MBOX ends canceled, and the MBOX file stays.
			Assert.True(delete.Canceled);
			Assert.True(System.IO.File.Exists(mbox));
		}
	}

	/// <summary>A changed setting reaches the mail list, and Stop ends a folder read.</summary>
	public class SettingsAndStopTests : ViewerFolder
	{
		[Fact]
		public void ChangedDateFormat_ShowsInTheMailList()
		{
			// The date is local, so the grid shows the same calendar day in any time zone.
			string eml = WriteEml("a.eml", "Quarterly", "Numbers", new DateTime(2024, 3, 5, 12, 0, 0, DateTimeKind.Local));
			new FakeViewer().Install();
			Zaltenor.MV.AppContext.Settings.DateFormat = "dd.MM.yyyy";
			var headers = new List<MailHeader>();
			MailManagerReplacementHelper.CollectHeaders(new[] { eml }, headers);

			using (var list = new MailListControl())
			{
				list.CreateControl();
				// Added outside Begin/Commit, the header shows as a row at once.
				list.Headers.Add(headers.Single());
				DataGridView grid = list.Controls.OfType<GridControl>().Single();
				Assert.Equal("05.03.2024", grid.Rows[0].Cells["SubmitTime"].FormattedValue);

				// What OK in the settings dialog does.
				Zaltenor.MV.AppContext.Settings.DateFormat = "yyyy-MM-dd";
				// The notification makes the open list reformat its date column with the new
				// format.
				Zaltenor.MV.AppContext.SettingsChangedNotify();
				Assert.Equal("2024-03-05", grid.Rows[0].Cells["SubmitTime"].FormattedValue);
			}
		}

		[Fact]
		public void Stop_EndsALongFolderRead()
		{
			// 1500 files keep the read going well past its first progress report.
			const int count = 1500;
			for (int i = 0; i < count; i++)
				System.IO.File.WriteAllText(File(i + ".eml"), "From: a@example.com\nSubject: Mail " + i + "\n\nBody\n");
			var job = new OpenFolder(Path, false);
			var worker = new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true };
			var listed = new List<MailHeader>();
			var done = new ManualResetEventSlim();
			worker.DoWork += (s, e) => e.Result = job.Run((BackgroundWorker)s);
			worker.ProgressChanged += (s, e) =>
			{
				// As the Stop button does, at the first report.
				job.Stop();
				worker.CancelAsync();
				if (e.UserState is List<MailHeader> batch)
				{
					// Batches arrive on pool threads, so the list is locked, and each batch is
					// cleared once copied.
					lock (listed) listed.AddRange(batch);
					batch.Clear();
				}
			};
			worker.RunWorkerCompleted += (s, e) => done.Set();

			SynchronizationContext old = SynchronizationContext.Current;
			// With no context, the worker raises its events on pool threads. The old context is
			// put back as soon as the worker has started.
			SynchronizationContext.SetSynchronizationContext(null);
			try
			{
				worker.RunWorkerAsync();
			}
			finally
			{
				SynchronizationContext.SetSynchronizationContext(old);
			}

			Assert.True(done.Wait(TimeSpan.FromMinutes(1)));
			// The reported headers plus those still in job.headerList must come to fewer than
			// 1500, which shows the read ended early.
			Assert.True(listed.Count + job.headerList.Count < count);
		}
	}
}

/*
 * Checks that folder jobs fill a MailTable the way the explorer tree's selection does. Mail files
 * are written into the test folder, an OpenFolder job runs through RunJob, and both the headers
 * and the DataTable rows behind the grid are checked. The second argument of OpenFolder decides
 * whether mails below the given path are listed too. This applies to a subfolder holding the
 * sample PST and to a container file given as the path. The other tests cover MailTable's
 * Begin/Commit/Rollback batching with its DataUpdated count, and CollectHeaders dropping mails
 * whose file is gone.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using Xunit;
using Zaltenor.Mail;
using Zaltenor.MailDex.Lib.Util;
using Zaltenor.MV.Controls.MailList;
using Zaltenor.MV.Jobs;
using Zaltenor.MV.Mail;

namespace Zaltenor.Tests.Viewer
{
	/// <summary>Browsing: the folder job the explorer tree starts fills the mail list.</summary>
	public class FolderJobTests : ViewerFolder
	{
		[Fact]
		public void FolderJob_ListsTheFolderMails_AndWithSubfoldersTheContainerBelow()
		{
			WriteEml("a.eml", "Quarterly report", "Numbers", new DateTime(2024, 3, 5, 10, 30, 0, DateTimeKind.Utc));
			WriteMsg("b.msg", "Status", "All green");
			WriteMbox("c.mbox");
			// A file that is not a mail: none of the expected subjects below comes from it, so the
			// job skips it.
			System.IO.File.WriteAllText(File("notes.txt"), "not a mail");
			// The PST lies in a subfolder, so only the run with the second argument true reaches
			// its mails.
			string pst = CopySamplePst(System.IO.Path.Combine("sub", "sample.pst"));

			MailTable table = RunJob(new OpenFolder(Path, false));
			// Four subjects: the EML, the MSG, and the two MBOX mails "First" and "Second". They
			// are sorted so the listing order does not matter.
			Assert.Equal(new[] { "First", "Quarterly report", "Second", "Status" }, table.Select(h => h.Subject).OrderBy(s => s));

			// The grid's row of the EML: the columns the list shows, keyed by Id.
			MailHeader eml = table.Single(h => h.Subject == "Quarterly report");
			DataRow row = table.Data.Rows.Cast<DataRow>().Single(r => (string)r["Subject"] == "Quarterly report");
			// The row's Id leads back to the very MailHeader instance the table holds.
			Assert.Same(eml, table.GetInfoById((int)row["Id"]));
			Assert.Equal("Ann Sender <ann@example.com>", row["From"]);
			Assert.Equal("Bob <bob@example.com>", row["To"]);
			// The mail was written with a UTC date, and the grid column holds it converted to
			// local time.
			Assert.Equal(new DateTime(2024, 3, 5, 10, 30, 0, DateTimeKind.Utc).ToLocalTime(), row["SubmitTime"]);
			// Size is the file length in KiB as a decimal, so for example 2048 bytes gives 2.
			Assert.Equal(new FileInfo(eml.SourcePath).Length / 1024m, row["Size"]);
			Assert.Equal("a.eml", row["File"]);

			table = RunJob(new OpenFolder(Path, true));
			// 14 = the 4 mails of the top folder plus the 10 mails of the sample PST in the
			// subfolder.
			Assert.Equal(14, table.Count);
			Assert.Equal(10, table.Count(h => h.SourcePath == pst));
			MailReaderManager.Instance.ReleaseReaders(pst);
		}

		[Fact]
		public void FolderJob_OnAContainer_ListsAllOrOneFolder()
		{
			// This time the PST sits at the top of the folder.
			string pst = CopySamplePst("sample.pst");

			// The explorer gives a container file as its path, a container folder as "file::folder".
			Assert.Equal(10, RunJob(new OpenFolder(pst, true)).Count);
			// A container read without its folders lists nothing, because its mails all lie in a
			// folder inside it.
			Assert.Equal(0, RunJob(new OpenFolder(pst, false)).Count);
			// The internal path of a listed mail names the container folder the next run
			// addresses.
			string folder = RunJob(new OpenFolder(pst, true)).First().InternalPath;
			// MailContainerPath turns file and folder into the "file::folder" form the explorer
			// passes.
			MailTable table = RunJob(new OpenFolder(new MailContainerPath(pst, folder, false).ToString(), false));
			Assert.Equal(10, table.Count);
			Assert.All(table, h => Assert.Equal(folder, h.InternalPath));

			// An MBOX file given as the path lists its two mails even with the second argument
			// false.
			Assert.Equal(2, RunJob(new OpenFolder(WriteMbox("box.mbox"), false)).Count);
			MailReaderManager.Instance.ReleaseReaders(pst);
		}

		[Fact]
		public void MailTable_ShowsAddsAtCommit_AndRollbackDropsThem()
		{
			var list = new System.Collections.Generic.List<MailHeader>();
			// CollectHeaders reads the three EML files into headers, collected in list.
			MailManagerReplacementHelper.CollectHeaders(Enumerable.Range(0, 3).Select(i => WriteEml(i + ".eml", "Mail " + i, "x", DateTime.UtcNow)), list);
			MailHeader[] headers = list.ToArray();
			var table = new MailTable("dd.MM.yyyy");
			int updates = 0;
			table.DataUpdated += (s, e) => updates++;

			// Between Begin and Commit, added headers are held back from the grid's rows until
			// Commit shows them.
			table.Begin();
			table.Add(headers[0]);
			Assert.Equal(0, table.Data.Rows.Count);
			table.Commit();
			Assert.Equal(1, table.Data.Rows.Count);

			table.Begin();
			table.Add(new[] { headers[1], headers[2] });
			// Rollback drops the two held headers, so the table keeps only header 0 and its single
			// row.
			table.Rollback();
			Assert.Equal(new[] { headers[0] }, table.ToArray());
			Assert.Equal(1, table.Data.Rows.Count);
			// Only the Commit raised DataUpdated so far; the Rollback raised none.
			Assert.Equal(1, updates);

			// Outside Begin/Commit an add is shown at once.
			table.Add(headers[1]);
			Assert.Equal(2, table.Data.Rows.Count);
			// The header added outside a batch becomes the second row, and its Id maps back to it.
			Assert.Equal(headers[1], table.GetInfoById((int)table.Data.Rows[1]["Id"]));
			table.Clear();
			Assert.Equal(0, table.Data.Rows.Count);
			// 3 = the Commit, the unbatched add and the Clear.
			Assert.Equal(3, updates);
		}

		[Fact]
		public void CollectHeaders_ReadsTheLinksAgain_LeavingOutDeletedMails()
		{
			string a = WriteEml("a.eml", "Kept", "x", DateTime.UtcNow);
			string b = WriteEml("b.eml", "Deleted", "x", DateTime.UtcNow);
			var first = new System.Collections.Generic.List<MailHeader>();
			// The first read takes the file paths themselves.
			MailManagerReplacementHelper.CollectHeaders(new[] { a, b }, first);
			Assert.Equal(new[] { "Kept", "Deleted" }, first.Select(h => h.Subject));

			// After a delete the list is refilled from its own links; the deleted file drops out.
			System.IO.File.Delete(b);
			var again = new System.Collections.Generic.List<MailHeader>();
			// The second read takes the headers from the first one, and the header of the deleted
			// b.eml is left out.
			MailManagerReplacementHelper.CollectHeaders(first.ToArray(), again);
			Assert.Equal(new[] { "Kept" }, again.Select(h => h.Subject));
		}
	}
}

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using MimeKit;
using MsgKit;
using Zaltenor.Mail;
using Zaltenor.MV.Controls.MailList;
using Zaltenor.MV.Interfaces;
using Zaltenor.MV.Jobs;

namespace Zaltenor.Tests.Viewer
{
	/// <summary>Mail files for the viewer tests, and the job run as the main window runs it.</summary>
	public class ViewerFolder : TestFolder
	{
		public string WriteEml(string name, string subject, string body, DateTime date)
		{
			var mime = new MimeMessage { Subject = subject, Date = date };
			mime.From.Add(new MailboxAddress("Ann Sender", "ann@example.com"));
			mime.To.Add(new MailboxAddress("Bob", "bob@example.com"));
			mime.Body = new TextPart("plain") { Text = body };
			string path = File(name);
			Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
			mime.WriteTo(path);
			return path;
		}

		public string WriteMsg(string name, string subject, string body)
		{
			string path = File(name);
			using (var email = new Email(new Sender("carl@example.com", "Carl"), subject))
			{
				email.Recipients.AddTo("bob@example.com", "Bob");
				email.SentOn = new DateTime(2024, 3, 5, 8, 30, 0, DateTimeKind.Utc);
				email.BodyText = body;
				email.Save(path);
			}
			return path;
		}

		/// <summary>An MBOX of two mails, "First" and "Second".</summary>
		public string WriteMbox(string name)
		{
			string path = File(name);
			System.IO.File.WriteAllText(path,
				"From ann@example.com Tue Mar  5 08:30:00 2024\n" +
				"From: Ann <ann@example.com>\nTo: bob@example.com\nSubject: First\nDate: Tue, 5 Mar 2024 08:30:00 +0000\n\nFirst body\n\n" +
				"From bob@example.com Wed Mar  6 09:00:00 2024\n" +
				"From: Bob <bob@example.com>\nTo: ann@example.com\nSubject: Second\nDate: Wed, 6 Mar 2024 09:00:00 +0000\n\nSecond body\n");
			return path;
		}

		/// <summary>A copy of ../shared/testdata/sample.pst (10 mails in one folder) at name.</summary>
		public string CopySamplePst(string name)
		{
			string root = AppDomain.CurrentDomain.BaseDirectory;
			while (!System.IO.File.Exists(System.IO.Path.Combine(root, "Zaltenor.sln")))
				root = Directory.GetParent(root).FullName;
			string path = File(name);
			Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
			System.IO.File.Copy(System.IO.Path.Combine(root, "..", "shared", "testdata", "sample.pst"), path);
			return path;
		}

		/// <summary>
		/// Runs a folder job on a BackgroundWorker and puts what it finds into a mail table, as the
		/// main window does: the batches it reports, then the rest when it completes.
		/// </summary>
		public static MailTable RunJob(IJob job, MailTable table = null)
		{
			table = table ?? new MailTable("dd.MM.yyyy");
			var done = new ManualResetEventSlim();
			var worker = new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true };
			worker.DoWork += (s, e) => { if (job.Run((BackgroundWorker)s)) e.Result = job; };
			worker.ProgressChanged += (s, e) =>
			{
				if (e.UserState is List<MailHeader> batch)
				{
					lock (table) table.Add(batch.ToArray());
					batch.Clear();
				}
			};
			worker.RunWorkerCompleted += (s, e) =>
			{
				if (e.Result is OpenFolderBase folderJob)
					lock (table) table.Add(folderJob.headerList.ToArray());
				done.Set();
			};
			// The worker reports on pool threads, whatever context an earlier test left on this thread.
			SynchronizationContext old = SynchronizationContext.Current;
			SynchronizationContext.SetSynchronizationContext(null);
			try
			{
				worker.RunWorkerAsync(job);
			}
			finally
			{
				SynchronizationContext.SetSynchronizationContext(old);
			}
			if (!done.Wait(TimeSpan.FromMinutes(2)))
				throw new TimeoutException("The job did not finish");
			return table;
		}
	}

	/// <summary>The main window as actions see it (AppContext.Viewer): a mail list and the jobs it was given.</summary>
	class FakeViewer : IViewer
	{
		public MailTable List = new MailTable("dd.MM.yyyy");
		public List<IJob> Jobs = new List<IJob>();
		public List<string> ExplorerFolders = new List<string>();

		public MailHeader ShownMail { get { return null; } }
		public IViewerStatus ViewerStatus { get; } = new FakeStatus();
		public IMailTable MailList { get { return List; } }
		public void SetExplorerFolderPosition(string folder, bool showItem) { ExplorerFolders.Add(folder); }
		public void RestoreLastFolderPosition() { }
		public void ScheduleJob(IJob job) { Jobs.Add(job); }
		public void Init() { }
		public void Run() { }
		public void Done() { }

		/// <summary>Makes this the viewer of AppContext, with default settings.</summary>
		public FakeViewer Install()
		{
			Type context = typeof(Zaltenor.MV.AppContext);
			context.GetField("_viewer", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, this);
			context.GetField("_settings", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new Zaltenor.MV.Properties.Settings());
			return this;
		}
	}

	/// <summary>A status bar that keeps nothing.</summary>
	class FakeStatus : IViewerStatus
	{
		public string StatusActionText { get; set; }
		public System.Drawing.Image StatusActionImage { get; set; }
		public void SetProgressStatus(long total, long step) { }
		public void SetStatusInfoText(string text, bool temporary) { }
		public void SetProgressStatus(Zaltenor.Toys.ProgressStatus status) { }
		public void SetActionStatus(Zaltenor.Toys.Action action) { }
	}
}

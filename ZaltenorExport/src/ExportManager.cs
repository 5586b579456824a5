using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using Zaltenor.Export.Exporters;
using Zaltenor.Export.Repositories;
using Zaltenor.Mail;
using Zaltenor.Toys;

namespace Zaltenor.Export
{
	/// <summary>
	/// Exports mails with a profile: the profile's exporter makes each mail's data on up to
	/// "threads" worker threads at once, each mail getting "timeout" seconds, and the results are
	/// stored in the order of the mails. Progress is reported after each mail; a handler that sets
	/// Canceled, or StopExport, stops the export after the mails already started.
	/// </summary>
	public class ExportManager
	{
		/// <summary>The export profiles file (XML, see ExportProfile).</summary>
		public static string ConfigPath { get; set; }

		/// <summary>The attachment file types file; no exporter reads it.</summary>
		public static string AttachmentFileTypesPath { get; set; }

		private readonly string _dateFormat;
		private readonly int _timeout;
		private readonly int _threads;
		private volatile bool _stop;

		/// <param name="dateFormat">Format of the dates written into exported documents</param>
		/// <param name="timeout">Seconds one mail may take; 0 or less for no limit</param>
		/// <param name="threads">Mails converted at once (one for exporters writing one file)</param>
		public ExportManager(string dateFormat, int timeout, int threads)
		{
			this._dateFormat = dateFormat;
			this._timeout = timeout;
			this._threads = Math.Max(1, threads);
		}

		public event EventHandler<ProgressStatusEventArgs> ExportProgress;

		/// <summary>The folder to export to; when empty, the profile's RootFolder store property.</summary>
		public string OutputDir { get; set; }

		/// <summary>The names of the profiles in the profiles file, in its order; none if it cannot be read.</summary>
		public static string[] Profiles
		{
			get
			{
				List<string> names = new List<string>();
				try
				{
					foreach (XmlElement element in _LoadProfiles())
						names.Add(element.GetAttribute(Const.Name));
				}
				catch (ExportException e)
				{
					Tracer.TraceException(e, ErrorLevel.Warning);
				}
				return names.ToArray();
			}
		}

		/// <summary>A new copy of the profile of that name (any case), or null when there is none.</summary>
		/// <exception cref="ExportException">If the profiles file cannot be read</exception>
		public static ExportProfile GetProfile(string name)
		{
			foreach (XmlElement element in _LoadProfiles())
			{
				if (string.Equals(element.GetAttribute(Const.Name), name, StringComparison.OrdinalIgnoreCase))
					return new ExportProfile(element);
			}
			return null;
		}

		private static List<XmlElement> _LoadProfiles()
		{
			List<XmlElement> profiles = new List<XmlElement>();
			if (string.IsNullOrEmpty(ConfigPath) || !File.Exists(ConfigPath))
				return profiles;
			XmlDocument doc = new XmlDocument();
			try
			{
				doc.Load(ConfigPath);
			}
			catch (Exception e)
			{
				throw new ExportException(string.Format(Localizer.Error_ProfilesFile, ConfigPath), e);
			}
			foreach (XmlNode node in doc.DocumentElement.ChildNodes)
			{
				if (node is XmlElement && node.Name == "Profile")
					profiles.Add((XmlElement) node);
			}
			return profiles;
		}

		/// <summary>Asks a running export to stop.</summary>
		public void StopExport(object sender, EventArgs e)
		{
			this._stop = true;
		}

		/// <summary>
		/// Exports the mails. A mail that fails is reported in the progress text and skipped.
		/// </summary>
		/// <exception cref="CancelException">If the export was stopped</exception>
		public void DoExport(IList<IMailItem> items, ExportProfile profile)
		{
			this._stop = false;
			profile.DateFormat = this._dateFormat;
			if (!string.IsNullOrEmpty(this.OutputDir))
				profile.StoreProperties.SetPropertyValue(Const.RootFolder, this.OutputDir);
			string root = profile.StoreProperties.GetPropertyValue(Const.RootFolder);
			string zipFile = profile.StoreProperties.GetPropertyValue(Const.ZipFile);
			if (!string.IsNullOrEmpty(zipFile))
			{
				zipFile = Path.GetFullPath(Path.Combine(root ?? string.Empty, zipFile));
				Directory.CreateDirectory(Path.GetDirectoryName(zipFile));
				profile.StoreProperties.SetPropertyValue(Const.ZipFile, zipFile);
			}

			SimpleExporter exporter = _CreateExporter(profile);
			IRepository repository = _CreateRepository(profile);
			GroupingManager grouping = new GroupingManager(profile);
			// Exporters that write every mail into one stream take the mails one by one, and so do
			// images: Mono's System.Drawing does not draw text on two threads at once.
			int threads = exporter is MboxExporter || exporter is SingleCSVExporter || exporter is BitmapExporter ? 1 : this._threads;
			ProgressStatus status = new ProgressStatus { Total = items.Count };
			int exported = 0;

			if (!repository.Init())
				return;
			Queue<Job> running = new Queue<Job>();
			try
			{
				exporter.Init(repository);
				int next = 0;
				while (true)
				{
					while (!this._stop && next < items.Count && running.Count < threads)
						running.Enqueue(this._Start(exporter, items[next++], grouping));
					if (running.Count == 0)
						break;

					Job job = running.Dequeue();
					string error = this._Store(job, repository, grouping, profile);
					if (error == null)
						exported++;
					status.Step++;
					status.Text = error == null
						? string.Format(Localizer.Progress_Exported, job.Item.Header.Subject, job.Stored)
						: string.Format(Localizer.Progress_Failed, job.Item.Header.Subject, error);
					if (!this._Report(status))
						this._stop = true;
				}
			}
			finally
			{
				foreach (Job job in running)
					_Abandon(job);
				exporter.Finish(repository);
				repository.Finish();
			}

			if (this._stop)
				throw new CancelException();
			status.Text = string.Format(Localizer.Progress_Finished, exported, items.Count);
			this._Report(status);
		}

		/// <summary>One mail on its way: its place and the conversion running for it.</summary>
		private class Job
		{
			public MailItem Item;
			public string Place;
			public Task<IExportData> Task;
			public HangGuardTime Guard;
			public string Stored;
		}

		/// <summary>Takes the mail's place in order (counters advance once per mail) and starts its conversion.</summary>
		private Job _Start(SimpleExporter exporter, IMailItem item, GroupingManager grouping)
		{
			Job job = new Job();
			job.Item = item as MailItem ?? new MailItem(item.Header);
			job.Place = grouping.GetPlaceForItem(job.Item).Replace('\\', Path.DirectorySeparatorChar);
			if (job.Place.Trim().Length == 0)
				job.Place = Localizer.NoName;
			grouping.Next();
			job.Guard = new HangGuardTime(this._timeout);
			job.Task = Task.Factory.StartNew(() => exporter.ProcessItem(job.Item),
				CancellationToken.None, TaskCreationOptions.LongRunning, TaskScheduler.Default);
			return job;
		}

		/// <summary>
		/// Waits for the mail's data and stores it with the attachments.
		/// </summary>
		/// <returns>null, or the error text when the mail failed</returns>
		private string _Store(Job job, IRepository repository, IGroupingManager grouping, ExportProfile profile)
		{
			IExportData data = null;
			try
			{
				try
				{
					while (!job.Task.Wait(100))
					{
						if (this._timeout > 0)
							job.Guard.HangAssert();
					}
				}
				catch (AggregateException e)
				{
					ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				}
				data = job.Task.Result;

				try
				{
					// Attachments are placed after the file really written (a taken name is numbered).
					job.Stored = repository.Store(job.Place, data);
					string attachments = grouping.GetPlaceForAttachments(
						Path.Combine(Path.GetDirectoryName(job.Stored), Path.GetFileNameWithoutExtension(job.Stored)));
					repository.StoreAttachments(attachments, job.Item);
					if (profile.AttachmentPolicy == ExportAttachmentAction.Embed || profile.AttachmentPolicy == ExportAttachmentAction.ConvertInclude)
						TempFolder.CleanUp(attachments);
				}
				finally
				{
					repository.Commit();
				}
				return null;
			}
			catch (HangGuardException e)
			{
				_Abandon(job);
				Tracer.TraceException(e, job.Item.Header.SourcePath, false, ErrorLevel.Warning);
				return string.Format(Localizer.Progress_Timeout, this._timeout);
			}
			catch (CancelException)
			{
				throw;
			}
			catch (Exception e)
			{
				Tracer.TraceException(e, job.Item.Header.SourcePath, false, ErrorLevel.Warning);
				return e.InnerException == null ? e.Message : e.Message + ": " + e.InnerException.Message;
			}
			finally
			{
				if (data != null)
					data.Dispose();
				job.Item.Dispose();
			}
		}

		/// <summary>Leaves a conversion that is still running; its data is disposed when it ends.</summary>
		private static void _Abandon(Job job)
		{
			job.Task.ContinueWith(t =>
			{
				if (t.Status == TaskStatus.RanToCompletion && t.Result != null)
					t.Result.Dispose();
			});
		}

		private bool _Report(ProgressStatus status)
		{
			EventHandler<ProgressStatusEventArgs> handler = this.ExportProgress;
			if (handler == null)
				return true;
			ProgressStatusEventArgs args = new ProgressStatusEventArgs(status);
			handler(this, args);
			return !args.Canceled;
		}

		private static SimpleExporter _CreateExporter(ExportProfile profile)
		{
			switch (profile.Method.ToLowerInvariant())
			{
				case "original": return new SimpleExporter(profile);
				case "text": return new TextExporter(profile);
				case "html": return new HtmlExporter(profile);
				case "mht": return new MhtExporter(profile);
				case "pdf": return new PdfExporter(profile);
				case "bitmap": return new BitmapExporter(profile, _ImageFormat(profile));
				case "csv": return profile.AllInOne ? new SingleCSVExporter(profile) : new CsvExporter(profile);
				case "eml": return new EmlExporter(profile);
				case "mbox": return new MboxExporter(profile);
			}
			throw new ExportException(string.Format(Localizer.Error_UnknownSetting, profile.Name, profile.Method));
		}

		/// <summary>The ImageFormat format property: Jpeg (the default), Png, Bmp, Gif or Tiff.</summary>
		private static ImageFormat _ImageFormat(ExportProfile profile)
		{
			string format = profile.FormatProperties.GetPropertyValue("ImageFormat") ?? "Jpeg";
			switch (format.ToLowerInvariant())
			{
				case "jpeg": case "jpg": return ImageFormat.Jpeg;
				case "png": return ImageFormat.Png;
				case "bmp": return ImageFormat.Bmp;
				case "gif": return ImageFormat.Gif;
				case "tiff": return ImageFormat.Tiff;
			}
			throw new ExportException(string.Format(Localizer.Error_UnknownSetting, profile.Name, format));
		}

		/// <summary>All-in-one PDF goes to the single-PDF store; otherwise the profile's Store.</summary>
		private static IRepository _CreateRepository(ExportProfile profile)
		{
			if (profile.AllInOne && string.Equals(profile.Method, "Pdf", StringComparison.OrdinalIgnoreCase))
				return new PdfRepository(profile);
			if (profile.Store == ExportProfile.epStore.Zip)
				return new ZipRepository(profile);
			return new FolderRepository(profile);
		}
	}
}

/*
 * Searches a folder for mail that matches criteria from a search dialog and adds the hits to a
 * mail table. DoWork turns the dialog fields into SearchParams and starts a SearchJob on a
 * BackgroundWorker, with FilterMail as its test for each mail. It then blocks in a modal wait
 * form. Progress reports either append batches of headers to the table or show the current file
 * name. Completion or cancel closes the wait form.
 */
using System;
using System.Collections.Generic;
using MailEx = Zaltenor.Mail;
using Toys = Zaltenor.Toys;
using MailDexLib = Zaltenor.MailDex.Lib;
using System.IO;
using Zaltenor.MV.Forms;
using System.ComponentModel;
using System.Text.RegularExpressions;
using Zaltenor.MV.Jobs;
using Zaltenor.Forms;
using System.Windows.Forms;
using Zaltenor.MailDex.Actions;

namespace Zaltenor.MV.Actions
{
	/// <summary>
	/// Class that performs Mail Search action
	/// </summary>
	class ActionSearchMails : Toys.Action
	{
		int _mailsCount;
		int _processedFiles;
		bool _showDialog = true;
		List<MailEx.MailHeader> _list = new List<MailEx.MailHeader>();
		List<string> _paths = new List<string>();
		MV.Forms.SearchForm _dialog;
		/// <summary>
		/// This table receives found headers, both from progress batches and from the completed
		/// job.
		/// </summary>
		MailEx.IMailTable _to;
		WaitForm _waitForm;
		BackgroundWorker backgroundWorker;
		MV.Detail.SearchParams searchParams = new MV.Detail.SearchParams();

		/// <summary>
		/// ctor
		/// </summary>
		public ActionSearchMails(MailEx.IMailTable to)
			: base(Localizer.Action_SearchMail_Name)
		{
			_Init(to);
		}

		/// <summary>
		/// ctor
		/// </summary>
		public ActionSearchMails(string root, MailEx.IMailTable to, MV.Forms.SearchForm dialog)
			: base(Localizer.Action_SearchMail_Name)
		{
			_dialog = dialog;
			_dialog.UpdateDirectory(root);
			_Init(to);
		}

		/// <summary>
		/// Dtor
		/// </summary>
		~ActionSearchMails()
		{
		}

		/// <summary>
		/// Gets or sets search dialog visibility
		/// </summary>
		public bool ShowDialog
		{
			get { return _showDialog; }
			set { _showDialog = value; }
		}

		/// <summary>
		/// Execute Search job in background thread
		/// </summary>
		private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
		{
			// This runs on the worker thread. The job becomes the result only when Run returns
			// true; otherwise Result stays null.
			if (e.Argument is IJob)
			{
				BackgroundWorker worker = sender as BackgroundWorker;
				IJob job = e.Argument as IJob;
				if (job.Run(worker))
				{
					e.Result = job;
				}
			}
		}

		/// <summary>
		/// Get progress notification from backgroung worker and show the files
		/// being processed.
		/// </summary>
		private void backgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			if (e.UserState != null)
			{
				if (e.UserState is List<MailEx.MailHeader>)
				{
					List<MailEx.MailHeader> objHeaders = e.UserState as List<MailEx.MailHeader>;
					_to.Add(objHeaders.ToArray());
					// The batch is copied to an array for the table and then emptied in place,
					// which also empties it for anyone still holding the list.
					objHeaders.Clear();
				}
				else
				{
					if (e.UserState is string)
					{
						string fileName = e.UserState as string;
						_waitForm.Description = fileName;
					}
				}
			}
		}

		/// <summary>
		/// Adds mail headers and closes the wait form.
		/// </summary>
		private void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			if (sender == backgroundWorker && e.Result is SearchJob)
			{
				OpenFolder job = e.Result as OpenFolder;
				if (job.headerList.Count > 0)
				{
					_to.Add(job.headerList.ToArray());
				}
			}
			// The wait form is closed on both completion and cancel; _WaitForm_Cancel explains how
			// the re-entry through FormClosing ends.
			_waitForm.Close();
		}

		/// <summary>
		/// This is the test SearchJob applies to each mail. A mail fails at once on date or file
		/// type. After that, header and body are matched according to the FindHeader and
		/// FindMessage options, and the body is read only when its result can still change the
		/// answer.
		/// </summary>
		bool FilterMail(MailEx.MailHeader header, MailEx.IMailItem item, Detail.SearchParams prm)
		{
			// Header message date and the file types ticked in the dialog
			if (!_CheckDate(header.SubmitTime) || !_CheckFormat(header.SourceFormat)) return false;

			bool headerMatch = false, bodyMatch = false;

			// Header fields
			bool searchHeader = ((prm.options & MailDexLib.Actions.SearchOption.FindHeader) != 0);
			// Message body or transport header
			bool searchBody = ((prm.options & MailDexLib.Actions.SearchOption.FindMessage) != 0);
			if (searchHeader) headerMatch = _CheckHeader(header, prm);

			bool isExtended = prm.isAdvancedSearch && prm.isExtendedSearch;

			// In extended mode, or in an advanced search without a general mask, both must match,
			// so the body is checked only if the header passed or was not searched. Otherwise the
			// body is checked only when the header did not already match.
			bool checkBody = (isExtended || prm.isAdvancedSearch && prm.maskRegex == null) ? (searchBody && (!searchHeader || headerMatch)) : (!headerMatch && searchBody);
			if (checkBody)
			{
				try
				{
					if (item != null)
					{
						bodyMatch = _CheckBody(item, prm);
					}
				}
				catch (Exception exc)
				{
					// A body that cannot be read counts as no match, and the error is traced as a
					// warning.
					Toys.Tracer.TraceException(exc, false, Toys.ErrorLevel.Warning);
				}
			}

			// the filter mask has been set: filter mail by header or body
			if (prm.maskRegex != null && !isExtended)
			{
				// Example: with a general mask and both FindHeader and FindMessage set, a subject
				// hit makes headerMatch true, the body is skipped, and the mail is accepted.
				return (bodyMatch || headerMatch);
			}

			// Check selected 
			if (searchHeader && !headerMatch) return false;
			// Without a general mask, or in extended mode, every searched part must match. For
			// example, FindMessage set with a null item leaves bodyMatch false and rejects the
			// mail.
			if (searchBody && !bodyMatch) return false;

			return true;
		}

		private void DialogToSearchParams()
		{
			// Singleline lets the dot match newlines, which matters for multi-line bodies and
			// transport headers.
			RegexOptions opt = RegexOptions.Singleline;

			// Not case sensitive for names, mail addresses, subject and header
			if ((_dialog.Options & MailDexLib.Actions.SearchOption.CaseSensitive) == MailDexLib.Actions.SearchOption.None)
				opt |= RegexOptions.IgnoreCase;

			searchParams.fromRegex = _InitRegex(opt, _dialog.FromMask);
			searchParams.toRegex = _InitRegex(opt, _dialog.ToMask);
			searchParams.ccRegex = _InitRegex(opt, _dialog.CCMask);
			searchParams.subjectRegex = _InitRegex(opt, _dialog.SubjectMask);
			searchParams.headerRegex = _InitRegex(opt, _dialog.HeaderMask);
			// Empty or invalid patterns become null, which every check treats as no criterion.
			searchParams.maskRegex = _InitRegex(opt, _dialog.Mask);

			// the mask is searched in the body as well
			if (searchParams.maskRegex != null)
			{
				searchParams.bodyRegex = _InitRegex(opt, _dialog.Mask);
			}
			else
			{
				// Only body param
				searchParams.bodyRegex = _InitRegex(opt, _dialog.BodyMask);
			}

			// store corresponding options
			searchParams.options = _dialog.Options;
			// Without PST files ticked, containers met in the folder are not opened.
			if (!_dialog.IncludePst)
				searchParams.options |= MailEx.SearchOptions.DontSearchInSubMailContainers;
			searchParams.isAdvancedSearch = _dialog.IsAdvancedSearch;
			searchParams.isExtendedSearch = _dialog.IsExtendedSearch;
		}

		/// <summary>
		/// Runs the search job for the selected folder.
		/// </summary>
		protected override void DoWork()
		{
			System.Windows.Forms.DialogResult res = DialogResult.Cancel;

			if (_showDialog)
			{
				_dialog.StartPosition = FormStartPosition.Manual;
				_dialog.Location = AppContext.Settings.SearchFormLocation;
				_dialog.ShowSearch(null);
			}
			else
			{
				res = DialogResult.OK;
			}

			// An empty dialog ends the action without starting a worker.
			if (_dialog.IsEmpty)
				return;

			if (DialogResult.OK == res)
			{
				// search started
				DialogToSearchParams();

				_mailsCount = 0;
				_processedFiles = 0;
				backgroundWorker = new BackgroundWorker();
				backgroundWorker.WorkerReportsProgress = true;
				backgroundWorker.WorkerSupportsCancellation = true;

				bool recursive = ((_dialog.Options & MailDexLib.Actions.SearchOption.Recursive) != 0);
				backgroundWorker.DoWork += new DoWorkEventHandler(backgroundWorker_DoWork);
				backgroundWorker.ProgressChanged += new ProgressChangedEventHandler(backgroundWorker_ProgressChanged);
				backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(backgroundWorker_RunWorkerCompleted);
				// FilterMail is handed to the job, so it and the _Check helpers run on the worker
				// thread and read the dialog's date and file type settings from there.
				IJob searchJob = new SearchJob(_dialog.Directory, recursive, new System.Func<MailEx.MailHeader, MailEx.IMailItem, MV.Detail.SearchParams, bool>(FilterMail), searchParams);
				// The worker starts before the wait form is shown, and ShowDialog then blocks
				// DoWork until the form closes.
				backgroundWorker.RunWorkerAsync(searchJob);
				try
				{
					_waitForm = new WaitForm(MV.Localizer.Action_SearchMail_Name);
					_waitForm.ShowInTaskbar = false;
					_waitForm.Cancel += new EventHandler(_WaitForm_Cancel);
					_waitForm.FormClosing += new System.Windows.Forms.FormClosingEventHandler(_WaitForm_FormClosing);

					_waitForm.ShowDialog();
				}
				finally
				{
					_waitForm.Dispose();
				}
			}
		}

		private void _WaitForm_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			// Closing the wait form by any route cancels the worker.
			_WaitForm_Cancel(sender, EventArgs.Empty);
		}

		private void _WaitForm_Cancel(object sender, EventArgs e)
		{
			if (null != backgroundWorker)
			{
				// CancelAsync only sets a request; the job has to check CancellationPending to
				// stop.
				if (backgroundWorker.IsBusy)
					backgroundWorker.CancelAsync();
				backgroundWorker.Dispose();
				// The field is set to null before the completed handler is called. The Close that
				// handler triggers re-enters through FormClosing, finds no worker, and the chain
				// ends.
				backgroundWorker = null;

				// With this as the sender and null args, the handler skips the result check,
				// because the sender does not equal the now-null worker field, and only closes the
				// wait form.
				backgroundWorker_RunWorkerCompleted(this, null);
			}
		}

		private Regex _InitRegex(RegexOptions opt, string pattern)
		{
			// A null or empty pattern returns null silently. An invalid pattern shows a warning
			// and also returns null, so the search goes on without that criterion.
			if (!string.IsNullOrEmpty(pattern))
			{
				try
				{
					return new Regex(pattern, opt);
				}
				catch (System.ArgumentException) // catch not a valid regex
				{
					Toys.NotifyBox.ShowWarning(Localizer.Form_SearchMail_WrongMask);
				}
			}
			return null;
		}

		private void _Init(MailEx.IMailTable to)
		{
			OnlySingle = true;
			CanBeCanceled = true;
			_to = to;
		}

		private bool _CheckFormat(MailEx.MailFileFormat format)
		{
			// MHT has no box of its own; PST stands for every container (PST, OST, MBOX).
			if (format == MailEx.MailFileFormat.EmlFile && _dialog.IncludeEml ||
					format == MailEx.MailFileFormat.MsgFile && _dialog.IncludeMsg ||
					MailEx.Helper.IsMailContainer(format) && _dialog.IncludePst ||
					format == MailEx.MailFileFormat.Mht)
			{
				return true;
			}
			return false;
		}

		private bool _CheckDate(DateTime date)
		{
			// The time of day is dropped. A mail sent in the afternoon of the end day becomes
			// midnight of that day and passes headerDate <= EndDate when EndDate is that day's
			// midnight.
			DateTime headerDate = new DateTime(date.Year, date.Month, date.Day);

			// DateTime.MinValue marks an open bound, and with both bounds open every date passes.
			var noStart = _dialog.StartDate.Equals(DateTime.MinValue);
			var noEnd = _dialog.EndDate.Equals(DateTime.MinValue);

			if ((noStart && noEnd) ||
				(noStart && headerDate <= _dialog.EndDate) ||
				(noEnd && headerDate >= _dialog.StartDate) ||
				(headerDate >= _dialog.StartDate && headerDate <= _dialog.EndDate))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Without a general mask, each of the from, to, cc and subject patterns that is set must
		/// match. Bcc is searched only by the general mask, and the header pattern is checked
		/// against the transport header in _CheckBody.
		/// </summary>
		private bool _CheckHeader(MailEx.MailHeader header, Detail.SearchParams prm)
		{
			// Missing fields become empty strings, so the regex calls never receive null.
			string subject = (header.Subject != null) ? header.Subject : string.Empty;
			string from = (header.From != null) ? header.From.ToString() : string.Empty;
			string to = (header.To != null) ? header.To.ToString() : string.Empty;
			string cc = (header.CC != null) ? header.CC.ToString() : string.Empty;
			string bcc = (header.BCC != null) ? header.BCC.ToString() : string.Empty;

			if (prm.maskRegex != null)
			{
				// simple headers check
				bool headerRes = false;
				// With a general mask, one match among subject, from, to, cc or bcc is enough.
				if (prm.maskRegex.IsMatch(subject) ||
					prm.maskRegex.IsMatch(from) ||
					prm.maskRegex.IsMatch(to) ||
					prm.maskRegex.IsMatch(cc) ||
					prm.maskRegex.IsMatch(bcc))
				{
					headerRes = true;
				}

				return headerRes;
			}

			// the mask is not seted, checking: advanced search
			return _CheckString(prm.fromRegex, from) && _CheckString(prm.toRegex, to) &&
						 _CheckString(prm.ccRegex, cc) &&
						 _CheckString(prm.subjectRegex, subject);
		}

		private bool _CheckString(Regex regex, string text)
		{
			// An unset pattern passes. A set pattern fails against empty text, even when the
			// pattern could match an empty string.
			if (regex == null)
				return true;
			if (string.IsNullOrEmpty(text))
				return false;

			return regex.IsMatch(text);
		}

		private bool _CheckBody(MailEx.IMailItem item, Detail.SearchParams prm)
		{
			if (item == null)
				return false;

			string txt = string.Empty;
			// The body is reduced to plain text by type: HTML goes through a converter and RTF
			// through a RichTextBox. Conversion errors are swallowed.
			switch (item.BodyType)
			{
				case MailEx.BodyType.Plain:
					txt = item.Body;
					break;
				case MailEx.BodyType.Html:
					try
					{
						if (!string.IsNullOrEmpty(item.Body))
							txt = new Zaltenor.SmartFormats.Converters.Html2Txt().Convert(item.Body);
					}
					catch { }
					break;
				case MailEx.BodyType.Rtf:
					try
					{
						if (!string.IsNullOrEmpty(item.Body))
						{
							RichTextBox rtb = new RichTextBox();
							rtb.Rtf = item.Body;
							System.Windows.Forms.Application.DoEvents();
							txt = rtb.Text;
							rtb.Dispose();
						}
					}
					catch { }
					break;
			}

			// Other body types, failed conversions and empty bodies all fall back to
			// BodyAsPlainText.
			if (string.IsNullOrEmpty(txt))
				txt = item.BodyAsPlainText;

			// Both the body pattern and the transport header pattern must pass, and an unset one
			// passes by itself.
			return _CheckString(prm.bodyRegex, txt) && _CheckString(prm.headerRegex, item.TransportHeader);
		}

		private void _Notify()
		{
			_waitForm.Description = string.Format(Localizer.Action_SearchMail_Progress, _mailsCount, _processedFiles);
			// A false result from ReportProgress is turned into a CancelException.
			if (!ReportProgress())
				throw new Toys.CancelException();
		}
	}
}

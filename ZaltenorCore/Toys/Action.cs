using System;
using System.Collections.Generic;
using System.Drawing;

namespace Zaltenor.Toys
{
	/// <summary>
	/// A user command. Run() does the work on the calling thread and returns when it is done, so
	/// the caller can read the results and Canceled right after. A long DoWork reports progress
	/// (ReportProgress / ReportProgressIfNeeded); the status bar listens through ActionManager and
	/// lets the UI breathe, so a Stop click can cancel it. A false report means: stop.
	/// </summary>
	public abstract class Action
	{
		/// <summary>ReportProgressIfNeeded and NeedToReport let this much time pass between reports.</summary>
		public static TimeSpan DefaultReportTimeout = TimeSpan.FromMilliseconds(500);

		private volatile bool _canceled;
		private DateTime _lastReport = DateTime.MinValue;

		protected Action() : this(string.Empty) { }

		protected Action(string title)
		{
			Title = title;
			Progress = new ProgressStatus();
		}

		/// <param name="description">shown nowhere</param>
		protected Action(string title, string description) : this(title) { }

		public string Title { get; private set; }

		public Image Image { get; set; }

		/// <summary>True while Run is in progress.</summary>
		public bool Started { get; private set; }

		public bool Canceled
		{
			get { return _canceled; }
			set { _canceled = value; }
		}

		/// <summary>The Stop command may cancel it.</summary>
		public bool CanBeCanceled { get; set; }

		/// <summary>Starting it cancels a running action of the same type: the newest one wins.</summary>
		public bool OnlySingle { get; set; }

		/// <summary>The progress of the current run (new for each run).</summary>
		public ProgressStatus Progress { get; private set; }

		/// <summary>True when DefaultReportTimeout has passed since the last report.</summary>
		protected bool NeedToReport
		{
			get { return DateTime.UtcNow - _lastReport >= DefaultReportTimeout; }
		}

		/// <summary>
		/// Does the work. A CancelException ends it as cancelled; any other exception is traced and
		/// shown (on the console in console mode). Nothing is thrown to the caller.
		/// </summary>
		public void Run()
		{
			Progress = new ProgressStatus();
			_lastReport = DateTime.UtcNow;
			Started = true;
			ActionManager.Begin(this);
			try
			{
				DoWork();
			}
			catch (CancelException)
			{
				Canceled = true;
			}
			catch (Exception e)
			{
				Tracer.TraceException(e, Title, true, ErrorLevel.Error);
			}
			finally
			{
				Started = false;
				ActionManager.End(this);
			}
		}

		/// <summary>The work of the action; an action without work does nothing.</summary>
		protected virtual void DoWork() { }

		/// <summary>Tells the listeners the current Progress; returns false when the action was cancelled.</summary>
		protected bool ReportProgress()
		{
			_lastReport = DateTime.UtcNow;
			ActionManager.Report();
			return !Canceled;
		}

		/// <summary>Reports only when NeedToReport; returns false when the action was cancelled.</summary>
		protected bool ReportProgressIfNeeded()
		{
			return NeedToReport ? ReportProgress() : !Canceled;
		}
	}

	/// <summary>An action started, stopped or reported; the handlers read ActionManager.CurrentAction.</summary>
	public class ActionEventArgs : EventArgs
	{
	}

	/// <summary>The running actions (an action may run inside another's DoWork), newest last.</summary>
	public static class ActionManager
	{
		private static readonly List<Action> _running = new List<Action>();

		public static event EventHandler<ActionEventArgs> EventActionStarted;

		public static event EventHandler<ActionEventArgs> EventActionStoped;

		public static event EventHandler<ActionEventArgs> EventReportProgress;

		/// <summary>The most recently started action still running, or null.</summary>
		public static Action CurrentAction
		{
			get
			{
				lock (_running)
					return _running.Count > 0 ? _running[_running.Count - 1] : null;
			}
		}

		/// <summary>True when a running action can still be cancelled (the Stop command has work).</summary>
		public static bool HasCanceledAction()
		{
			lock (_running)
				return _running.Exists(a => a.CanBeCanceled && !a.Canceled);
		}

		/// <summary>Cancels every running action (on exit).</summary>
		public static void CancelAll()
		{
			lock (_running)
				_running.ForEach(a => a.Canceled = true);
		}

		/// <summary>Cancels the current action if it can be cancelled.</summary>
		public static void StopCurrent()
		{
			Action action = CurrentAction;
			if (action != null && action.CanBeCanceled)
				action.Canceled = true;
		}

		internal static void Begin(Action action)
		{
			lock (_running)
			{
				if (action.OnlySingle)
					_running.ForEach(a => { if (a.GetType() == action.GetType()) a.Canceled = true; });
				_running.Add(action);
			}
			EventActionStarted?.Invoke(null, new ActionEventArgs());
		}

		internal static void End(Action action)
		{
			lock (_running)
				_running.Remove(action);
			EventActionStoped?.Invoke(null, new ActionEventArgs());
		}

		internal static void Report()
		{
			EventReportProgress?.Invoke(null, new ActionEventArgs());
		}
	}
}

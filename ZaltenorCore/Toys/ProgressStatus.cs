using System;
using System.Diagnostics;

namespace Zaltenor.Toys
{
	/// <summary>
	/// Progress of a job: Step of Total done, with a text; the times are measured from creation.
	/// </summary>
	public class ProgressStatus
	{
		private readonly Stopwatch _watch = Stopwatch.StartNew();

		public string Text { get; set; } = string.Empty;

		public long Total { get; set; }

		public long Step { get; set; }

		/// <summary>Step as a percentage of Total (0 while Total is 0).</summary>
		public int Percent
		{
			get { return Total > 0 ? (int)(Math.Min(Step, Total) * 100 / Total) : 0; }
		}

		public TimeSpan Elapsed
		{
			get { return _watch.Elapsed; }
		}

		/// <summary>"hh:mm:ss" since the start.</summary>
		public string ElapsedTimeString
		{
			get { return _Format(Elapsed); }
		}

		/// <summary>
		/// "hh:mm:ss" still to go at the pace so far (elapsed / Step * (Total - Step)); empty before
		/// the first step.
		/// </summary>
		public string RemainingTimeString
		{
			get
			{
				if (Step <= 0 || Total <= 0)
					return string.Empty;
				long left = Math.Max(0, Total - Step);
				return _Format(TimeSpan.FromTicks(Elapsed.Ticks / Step * left));
			}
		}

		private static string _Format(TimeSpan t)
		{
			return string.Format("{0:00}:{1:00}:{2:00}", (int)t.TotalHours, t.Minutes, t.Seconds);
		}
	}

	/// <summary>A progress report; a handler sets Canceled to ask the reporting job to stop.</summary>
	public class ProgressStatusEventArgs : EventArgs
	{
		public ProgressStatusEventArgs(ProgressStatus status)
		{
			Status = status;
		}

		public ProgressStatus Status { get; private set; }

		public bool Canceled { get; set; }
	}

	/// <summary>
	/// An error on one path while a job goes on with the others. Only a handler of the viewer names
	/// it, and nothing raises it.
	/// </summary>
	public class ProgressExceptionEventArgs : EventArgs
	{
		public Exception Exception { get; }

		public string Path { get; }
	}
}

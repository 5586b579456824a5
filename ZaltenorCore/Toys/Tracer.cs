using System;
using System.Diagnostics;
using System.IO;

namespace Zaltenor.Toys
{
	/// <summary>
	/// How bad a traced exception is; with show set it picks the box: Error and Standard an error box,
	/// Warning a warning, Normal an information box, None no box.
	/// </summary>
	public enum ErrorLevel
	{
		Error,
		Warning,
		Normal,
		Standard,
		None
	}

	/// <summary>
	/// Writes trace lines to the debug output and, while LogFile is set, appends them to that file.
	/// </summary>
	public static class Tracer
	{
		private static readonly object _lock = new object();

		public static string LogFile { get; set; }

		public static void TraceLine(string text)
		{
			Debug.WriteLine(text);
			string file = LogFile;
			if (string.IsNullOrEmpty(file))
				return;
			lock (_lock)
			{
				try
				{
					File.AppendAllText(file, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + text + Environment.NewLine);
				}
				catch (Exception e)
				{
					// A failing log must not break the error path that is being traced.
					Debug.WriteLine("Log file not written: " + e.Message);
				}
			}
		}

		public static void TraceDebug(string text)
		{
			TraceLine(text);
		}

		public static void TraceException(Exception e)
		{
			TraceException(e, null, false, ErrorLevel.Error);
		}

		public static void TraceException(Exception e, ErrorLevel level)
		{
			TraceException(e, null, false, level);
		}

		public static void TraceException(Exception e, bool show, ErrorLevel level)
		{
			TraceException(e, null, show, level);
		}

		public static void TraceException(Exception e, string text, bool show, ErrorLevel level)
		{
			TraceLine("[" + level + "] " + (string.IsNullOrEmpty(text) ? "" : text + ": ") + e);
			if (!show)
				return;

			switch (level)
			{
				case ErrorLevel.Error:
				case ErrorLevel.Standard:
					NotifyBox.ShowError(e.Message);
					break;
				case ErrorLevel.Warning:
					NotifyBox.ShowWarning(e.Message);
					break;
				case ErrorLevel.Normal:
					NotifyBox.ShowInfo(e.Message);
					break;
			}
		}
	}
}

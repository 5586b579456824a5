/*
 * Builds a log file path in the given directory from a fixed prefix, the current local date and
 * the process ID. Processes started the same day get different files, and one process writes to a
 * new file each day.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

namespace QLM
{
	[ComVisible(false)]
	[Obfuscation(Feature = "renaming", Exclude = false, ApplyToMembers = true)]
	internal static class QLMLogFilePath
	{
		#region implementation
		internal static String Generate(String logsDir)
		{
			return doGenerate(logsDir);
		}
		private static String doGenerate(String logsDir)
		{
			// The date uses year.month.day with zero padding, so names sort by date; the process
			// ID follows "_PID" and the extension is ".LOG".
			String logFileName = String.Format("QLMLog_{0:yyyy.MM.dd}_PID{1}.LOG", DateTime.Now, System.Diagnostics.Process.GetCurrentProcess().Id);
			return Path.Combine(logsDir, logFileName);
		}
		#endregion implementation
	}
}

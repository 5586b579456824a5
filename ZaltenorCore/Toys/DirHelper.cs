using System;
using System.IO;

namespace Zaltenor.Toys
{
	/// <summary>One-level directory scan with a handler per file and per subfolder, over System.IO.</summary>
	public static class DirHelper
	{
		/// <summary>What a scan reports of an entry; only the fields the callers read.</summary>
		public struct WIN32_FIND_DATAW
		{
			/// <summary>The short (8.3) name; empty, file systems here have none.</summary>
			public string cAlternateFileName;
			/// <summary>Free for the caller (a running file count, for instance).</summary>
			public int dwReserved0;
		}

		/// <summary>Gets an entry's full path; returns false to stop the scan.</summary>
		public delegate bool FileHandler(string path, WIN32_FIND_DATAW data);

		/// <summary>
		/// Calls fileHandler for each file in path and dirHandler for each subfolder (no recursion
		/// of its own: a dirHandler recurses by scanning the folder it gets). Returns false when a
		/// handler stopped the scan. A folder that cannot be read is traced and skipped.
		/// </summary>
		public static bool ScanDir(string path, FileHandler fileHandler, FileHandler dirHandler)
		{
			FileSystemInfo[] entries;
			try
			{
				entries = new DirectoryInfo(path).GetFileSystemInfos();
			}
			catch (Exception e)
			{
				Tracer.TraceException(e, "ScanDir " + path, false, ErrorLevel.Warning);
				return true;
			}

			foreach (FileSystemInfo entry in entries)
			{
				var data = new WIN32_FIND_DATAW { cAlternateFileName = string.Empty };
				bool isDir = (entry.Attributes & FileAttributes.Directory) != 0;
				// Links to folders are not followed, so a link loop cannot recurse forever.
				if (isDir && (entry.Attributes & FileAttributes.ReparsePoint) != 0)
					continue;
				FileHandler handler = isDir ? dirHandler : fileHandler;
				if (handler != null && !handler(entry.FullName, data))
					return false;
			}
			return true;
		}
	}

	public class DirectoryEnumerateEventArgs : EventArgs
	{
		/// <summary>Set by a handler to stop the enumeration.</summary>
		public bool Cancel { get; set; }
	}

	public class ExceptionEventArgs : EventArgs
	{
		public ExceptionEventArgs(Exception exception)
		{
			Exception = exception;
		}

		public Exception Exception { get; private set; }
	}

	/// <summary>
	/// Collects the files under RootFolder (with FoldersWithSubfolders, of all subfolders too).
	/// EnumerateStep comes for every entry found and can stop the run; a folder that cannot be read
	/// raises ExceptionHappened and is skipped.
	/// </summary>
	public class DirectoryEnumerator
	{
		public string RootFolder { get; set; }

		public bool FoldersWithSubfolders { get; set; }

		/// <summary>The files of the last Enumerate, in scan order.</summary>
		public System.Collections.Generic.List<string> Files { get; private set; } = new System.Collections.Generic.List<string>();

		public event EventHandler<DirectoryEnumerateEventArgs> EnumerateStep;

		public event EventHandler<ExceptionEventArgs> ExceptionHappened;

		/// <summary>Returns false when a handler cancelled.</summary>
		public bool Enumerate()
		{
			Files = new System.Collections.Generic.List<string>();
			return _Enumerate(RootFolder);
		}

		private bool _Enumerate(string folder)
		{
			FileSystemInfo[] entries;
			try
			{
				entries = new DirectoryInfo(folder).GetFileSystemInfos();
			}
			catch (Exception e)
			{
				ExceptionHappened?.Invoke(this, new ExceptionEventArgs(e));
				return true;
			}

			foreach (FileSystemInfo entry in entries)
			{
				var step = new DirectoryEnumerateEventArgs();
				EnumerateStep?.Invoke(this, step);
				if (step.Cancel)
					return false;

				if ((entry.Attributes & FileAttributes.Directory) == 0)
					Files.Add(entry.FullName);
				else if (FoldersWithSubfolders && (entry.Attributes & FileAttributes.ReparsePoint) == 0 && !_Enumerate(entry.FullName))
					return false;
			}
			return true;
		}
	}
}

using System;
using System.Diagnostics;
using System.IO;

namespace Zaltenor.Toys
{
	/// <summary>
	/// Temp folders of this process, all under one root in the system temp folder.
	/// CleanUp(path) removes one of them (a path outside the root is left alone), CleanUp() the whole root.
	/// </summary>
	public static class TempFolder
	{
		public static readonly string Root = Path.Combine(Path.GetTempPath(), "Zaltenor-" + Process.GetCurrentProcess().Id);

		public static string CreateFolder()
		{
			string path = Path.Combine(Root, Guid.NewGuid().ToString("N").Substring(0, 12));
			Directory.CreateDirectory(path);
			return path;
		}

		public static void CleanUp()
		{
			CleanUp(Root);
		}

		public static void CleanUp(string path)
		{
			if (string.IsNullOrEmpty(path))
				return;
			string full = Path.GetFullPath(path);
			bool inRoot = full.Equals(Root, StringComparison.OrdinalIgnoreCase) || full.StartsWith(Root + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);
			if (!inRoot || !Directory.Exists(full))
				return;
			try
			{
				Directory.Delete(full, true);
			}
			catch (Exception e)
			{
				Tracer.TraceDebug("Temp folder not removed: " + full + ": " + e.Message);
			}
		}
	}
}

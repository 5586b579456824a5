// Stands in for the shell-folder library (ShellDll): ShellBrowser and ShellItem over plain
// System.IO folders instead of the Windows shell namespace.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ShellDll
{
	/// <summary>
	/// The shell the items belong to; over System.IO there is nothing to hold.
	/// </summary>
	public class ShellBrowser
	{
	}

	/// <summary>
	/// One folder; Expand lists its subfolders.
	/// </summary>
	public class ShellItem
	{
		private readonly DirectoryInfo _folder;
		private readonly Action<string> _trace;

		/// <param name="trace">receives the reason when a folder cannot be listed</param>
		public ShellItem(ShellBrowser browser, ShellItem parentItem, DirectoryInfo folder, Action<string> trace)
		{
			_folder = folder;
			_trace = trace;
		}

		public string Text { get { return _folder.Name; } }

		public string Path { get { return _folder.FullName; } }

		public List<ShellItem> SubFolders { get; } = new List<ShellItem>();

		/// <summary>
		/// Reads the folder's visible subfolders, sorted by name, into SubFolders (files are not
		/// listed). A folder that cannot be read leaves SubFolders empty.
		/// </summary>
		public void Expand(bool expandFiles, bool expandFolders, IntPtr winHandle)
		{
			SubFolders.Clear();
			if (!expandFolders)
				return;
			try
			{
				SubFolders.AddRange(_folder.GetDirectories()
					.Where(d => (d.Attributes & (FileAttributes.Hidden | FileAttributes.System)) == 0)
					.OrderBy(d => d.Name, StringComparer.CurrentCultureIgnoreCase)
					.Select(d => new ShellItem(null, this, d, _trace)));
			}
			catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is System.Security.SecurityException)
			{
				_trace?.Invoke("Cannot list " + _folder.FullName + ": " + ex.Message);
			}
		}
	}
}

/*
 * A tree node item for a plain directory: name and path fixed at construction, always a folder,
 * browsable only while the directory exists on disk, checked on every read.
 */
using System.IO;

namespace Zaltenor.Forms.Controls
{
	/// <summary>A file system folder in the explorer tree.</summary>
	public class FolderItem : IFolderTreeNodeItem
	{
		readonly string _name;
		readonly string _path;

		public FolderItem(string name, string path)
		{
			_name = name;
			_path = path;
		}

		public string Name
		{
			get { return _name; }
		}

		public string Path
		{
			get { return _path; }
		}

		public bool IsFolder
		{
			get { return true; }
		}

		public bool IsBrowsable
		{
			get { return Directory.Exists(_path); }
		}

		public void Refresh()
		{
		}
	}
}

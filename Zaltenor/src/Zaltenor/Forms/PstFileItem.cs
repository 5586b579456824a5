using System;
using Zaltenor.MailDex.Lib.PST.Messaging;
using Zaltenor.MailDex.Lib.Util;

namespace Zaltenor.Forms
{
	/// <summary>A mail container file (PST, OST, MBOX) in a tree; its folders are read when first asked for.</summary>
	public class PstFileItem : IFolderTreeNodeItem
	{
		readonly string _path;
		Folder _rootFolder;

		public PstFileItem(string path)
		{
			_path = path;
		}

		public string Name
		{
			get { return System.IO.Path.GetFileName(_path); }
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
			get { return System.IO.File.Exists(_path); }
		}

		/// <summary>The container's root folder (for a PST or OST the file is extracted first).</summary>
		public Folder RootFolder
		{
			get
			{
				if (_rootFolder == null)
					_rootFolder = MailReaderManager.Instance.GetFolder(_path, "/");
				return _rootFolder;
			}
		}

		/// <summary>Forgets the folders read and what the readers keep of the file.</summary>
		public void Refresh()
		{
			_rootFolder = null;
			MailReaderManager.Instance.ReleaseReaders(_path);
		}
	}
}

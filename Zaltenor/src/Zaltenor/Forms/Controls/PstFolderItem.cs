/*
 * A node item for a folder inside a mail container file: it holds the file path and the folder. It
 * builds Path on each read as a MailContainerPath string from the two, and takes Name and
 * FolderPath from the folder.
 */
using Zaltenor.Mail;
using Zaltenor.MailDex.Lib.PST.Messaging;

namespace Zaltenor.Forms.Controls
{
	/// <summary>A folder inside a mail container; its Path is the MailContainerPath "file::folder".</summary>
	public class PstFolderItem : IFolderTreeNodeItem
	{
		readonly string _filePath;
		readonly Folder _folder;

		public PstFolderItem(string filePath, Folder folder)
		{
			_filePath = filePath;
			_folder = folder;
		}

		public string FilePath
		{
			get { return _filePath; }
		}

		public string FolderPath
		{
			get { return _folder.Path; }
		}

		public Folder Folder
		{
			get { return _folder; }
		}

		public string Name
		{
			get { return _folder.Name; }
		}

		public string Path
		{
			get { return new MailContainerPath(_filePath, _folder.Path, false).ToString(); }
		}

		public bool IsFolder
		{
			get { return true; }
		}

		public bool IsBrowsable
		{
			// Only the container file's presence is checked, not whether the folder is still
			// inside it.
			get { return System.IO.File.Exists(_filePath); }
		}

		public void Refresh()
		{
		}
	}
}

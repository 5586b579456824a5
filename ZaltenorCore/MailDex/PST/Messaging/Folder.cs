using System.Collections.Generic;

namespace Zaltenor.MailDex.Lib.PST.Messaging
{
	/// <summary>
	/// A folder of a mail container. Path is "/"-separated from the root ("/" itself), for example
	/// "/Personal Folders/Inbox"; the root's Name is the container's file name.
	/// </summary>
	public class Folder
	{
		public Folder(string name, string path)
		{
			Name = name;
			Path = path;
		}

		public string Name { get; }
		public string Path { get; }
		public List<Folder> SubFolders { get; } = new List<Folder>();
	}
}

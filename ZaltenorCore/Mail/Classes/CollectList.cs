using System.Collections.Generic;
using System.Linq;

namespace Zaltenor.Mail.Classes
{
	/// <summary>
	/// What to read for one source: a single mail file (Path is the file, LoadAll), or entries of a
	/// container (Path is the container path "file::/|F", Entries the entry ids to read).
	/// </summary>
	public class CollectPath
	{
		public CollectPath(string path, bool loadAll)
		{
			Path = path;
			LoadAll = loadAll;
		}

		public string Path { get; }
		public bool LoadAll { get; }
		public List<string> Entries { get; } = new List<string>();
	}

	/// <summary>
	/// Mail links grouped by source: links into the same container become one CollectPath.
	/// </summary>
	public class CollectList : List<CollectPath>
	{
		public void Add(MailLink link)
		{
			if (!Helper.IsMailContainer(link.SourceFormat))
			{
				Add(new CollectPath(link.SourcePath, true));
				return;
			}

			string path = new MailContainerPath(link.SourcePath, "/", false).ToString();
			CollectPath item = this.FirstOrDefault(c => c.Path == path);
			if (item == null)
			{
				item = new CollectPath(path, false);
				Add(item);
			}
			item.Entries.Add(link.EntryId);
		}
	}
}

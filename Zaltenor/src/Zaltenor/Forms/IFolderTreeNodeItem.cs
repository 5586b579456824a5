namespace Zaltenor.Forms
{
	/// <summary>What a node of a folder tree stands for: a folder, a mail container or a folder inside one.</summary>
	public interface IFolderTreeNodeItem
	{
		/// <summary>The node's text.</summary>
		string Name { get; }

		/// <summary>A file system path, or a MailContainerPath in text form for a folder inside a container.</summary>
		string Path { get; }

		/// <summary>The node can hold nodes and its mails can be listed.</summary>
		bool IsFolder { get; }

		/// <summary>The path can be opened now.</summary>
		bool IsBrowsable { get; }

		/// <summary>Drops what was read of the item, so it is read again.</summary>
		void Refresh();
	}
}

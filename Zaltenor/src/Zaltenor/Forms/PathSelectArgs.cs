using System;

namespace Zaltenor.Forms
{
	/// <summary>The path of the item selected in a tree; empty when the selection has none.</summary>
	public class PathSelectArgs : EventArgs
	{
		public PathSelectArgs(string path)
		{
			Path = path ?? string.Empty;
		}

		public string Path { get; private set; }
	}
}

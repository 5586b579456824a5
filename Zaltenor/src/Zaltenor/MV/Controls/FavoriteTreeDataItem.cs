/*
 * A favorites tree node item that holds a name, a path and a folder flag and always reports itself
 * as browsable, plus event arguments that carry a list of folder paths and a recursive flag for
 * opening them.
 */
using Zaltenor.Export;
using Zaltenor.Forms;
using System;

namespace Zaltenor.MV.Controls
{
    class FavoriteItem : IFolderTreeNodeItem
    {
        string _name;
        string _path;
        bool _folder;

        public FavoriteItem(string name, string path, bool folder)
        {
            _name = name;
            _path = path;
            _folder = folder;
        }
 
        public bool IsFolder => _folder;

        public bool IsBrowsable => true;

        public string Name { get { return _name; } }
        public string Path { get { return _path; } }

        /// <summary>
        /// The item holds no state that could go stale, so refreshing does nothing.
        /// </summary>
        public void Refresh()
        {
        }
    }

    class FavoritesTreeOpenArgs : EventArgs
    {
        readonly bool _recursive;
        readonly System.Collections.Generic.List<string> _folders;

        public FavoritesTreeOpenArgs(System.Collections.Generic.List<string> folders, bool recursive)
        {
            // The list is stored by reference, not copied, so later changes by the sender show
            // through Folders.
            _folders = folders;
            _recursive = recursive;
        }

        public System.Collections.Generic.List<string> Folders { get { return _folders; } }
        public bool Recursive { get { return _recursive; } }
    }
}

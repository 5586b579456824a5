/*
 * A PST file item, built from a PST file path, that also carries a read-only shortcut path fixed
 * at construction.
 */
namespace Zaltenor.MV.Controls
{
    class FavoritePSTItem : Zaltenor.Forms.PstFileItem
    {
        string _shortcutPath = "";

        internal FavoritePSTItem(string pstPath, string shortcutPath) : base(pstPath)
        {
            this._shortcutPath = shortcutPath;
        }

        public string ShortcutPath { get { return _shortcutPath; } }
    }
}

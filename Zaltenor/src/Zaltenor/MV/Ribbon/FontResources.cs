/*
 * Exposes two shared fonts built from the default DevExpress appearance font, one struck out and
 * one bold.
 */
using System.Drawing;

using DevExpress.Utils;

namespace Zaltenor.MV.Ribbon
{
    internal class FontResources
    {
        public static Font StrikeoutFont = new Font(AppearanceObject.DefaultFont, FontStyle.Strikeout);

        public static Font BoldFont = new Font(AppearanceObject.DefaultFont, FontStyle.Bold);
    }
}

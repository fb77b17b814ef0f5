/*
 * Gives the nested cFontnames class a constructor that passes the given FontFamily straight to
 * setFontFamily.
 */
using System.Drawing;

namespace Dranefen.GUI.UserControls
{
    public sealed partial class FontSelector
    {
        private sealed partial class cFontnames
        {
            public cFontnames(FontFamily fontFamily)
            {
                setFontFamily(fontFamily);
            }
        }
    }
}

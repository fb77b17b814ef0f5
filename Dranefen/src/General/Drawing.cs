/*
 * Flattens a translucent color onto a background into an opaque color. Each channel is blended by
 * alpha, and the result is truncated.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Dranefen.General
{
    public class Drawing
    {
        public static Color ColorTransparentToSolid(Control control, Color color)
        {
            return ColorTransparentToSolid(color, control.BackColor);
        }
        /// <summary>
        /// For (200,100,0) at alpha 128 over white, R = 100.39 + 127 = 227, G = 177 and B = 127.
        /// Only the RGB of backColor is used; its alpha is ignored.
        /// </summary>
        public static Color ColorTransparentToSolid(Color color, Color backColor)
        {
            return Color.FromArgb(
                0xff,
                (int)(color.R * color.A / 255f + backColor.R * (0xff - color.A) / 255f),
                (int)(color.G * color.A / 255f + backColor.G * (0xff - color.A) / 255f),
                (int)(color.B * color.A / 255f + backColor.B * (0xff - color.A) / 255f));
        }
        public static Color ColorTransparentToSolid(Control control, Color color, int alpha)
        {
            return ColorTransparentToSolid(color, alpha, control.BackColor);
        }
        /// <summary>
        /// Here alpha replaces color.A. A value outside 0–255 can push a channel out of range and
        /// make FromArgb throw.
        /// </summary>
        public static Color ColorTransparentToSolid(Color color, int alpha, Color backColor)
        {
            return Color.FromArgb(
                0xff,
                (int)(color.R * alpha / 255f + backColor.R * (0xff - alpha) / 255f),
                (int)(color.G * alpha / 255f + backColor.G * (0xff - alpha) / 255f),
                (int)(color.B * alpha / 255f + backColor.B * (0xff - alpha) / 255f));
        }
    }
}

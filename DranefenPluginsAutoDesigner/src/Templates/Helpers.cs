/*
 * Small helpers for building template layers: rectangles become four corner points, and string
 * formats are built with given alignments.
 */
using System.Drawing;

namespace Dranefen.Plugins.AutoDesigner.Templates {
    public class Helpers {
        public static PointF[] PointsFromRectangle(Rectangle rectangle) {
            return PointsFromRectangle(new RectangleF(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height));
        }

        /// <summary>
        /// Corners run top-left, top-right, bottom-right, bottom-left.
        /// </summary>
        public static PointF[] PointsFromRectangle(RectangleF rectangle) {
            var points = new PointF[4];
            points[0] = new PointF(rectangle.Left, rectangle.Top);
            points[1] = new PointF(rectangle.Right, rectangle.Top);
            points[2] = new PointF(rectangle.Right, rectangle.Bottom);
            points[3] = new PointF(rectangle.Left, rectangle.Bottom);

            return points;
        }

        public static StringFormat CreateStringFormat(StringAlignment alignment, StringAlignment lineAlignment) {
            // Copying GenericTypographic leaves the shared static format untouched when the
            // alignments are set.
            var format = new StringFormat(StringFormat.GenericTypographic);
            format.Alignment = alignment;
            format.LineAlignment = lineAlignment;

            return format;
        }
    }
}

using System.Drawing;

namespace Dranefen.GUI
{
    /// <summary>
    /// Represents the locations in a 3x3 image.
    /// </summary>
    public sealed class ImageCoords
    {
        #region Fields (9)

        /// <summary>
        /// The bottom position.
        /// </summary>
        public Rectangle Bottom;

        /// <summary>
        /// The bottom left position.
        /// </summary>
        public Rectangle BottomLeft;

        /// <summary>
        /// The bottom right position.
        /// </summary>
        public Rectangle BottomRight;
        /// <summary>
        /// The center position.
        /// </summary>
        public Rectangle Center;

        /// <summary>
        /// The left position.
        /// </summary>
        public Rectangle Left;

        /// <summary>
        /// The right position.
        /// </summary>
        public Rectangle Right;

        /// <summary>
        /// The top position.
        /// </summary>
        public Rectangle Top;

        /// <summary>
        /// The top left position.
        /// </summary>
        public Rectangle TopLeft;

        /// <summary>
        /// The top right position.
        /// </summary>
        public Rectangle TopRight;

        #endregion Fields
    }
}

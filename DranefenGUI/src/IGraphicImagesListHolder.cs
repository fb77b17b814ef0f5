using System.Drawing;

namespace Dranefen.GUI
{
    /// <summary>
    /// Defines the required <see cref="GraphicImagesList">GraphicImagesList</see> operations for the class inheriting this interface.
    /// </summary>
    public interface IGraphicImagesListHolder
    {
        #region Methods (3)

        /// <summary>
        /// It is called when a new <see cref="GraphicImage">GraphicImage</see> is added to the list.
        /// </summary>
        /// <param name="image">The <see cref="GraphicImage">GraphicImage</see> added</param>
        /// <param name="reposition">True if the new <see cref="GraphicImage">GraphicImage</see> should be place.</param>
        void OnAdd(GraphicImage image, bool reposition);
        /// <summary>
        /// It is called when a <see cref="GraphicImage">GraphicImage</see> is removed of the list.
        /// </summary>
        /// <param name="image">The <see cref="GraphicImage">GraphicImage</see> removed</param>
        /// <param name="reposition">True if the list should be repositioned.</param>
        void OnRemove(GraphicImage image, bool reposition);

        /// <summary>
        /// It is called when the list is cleared. Unlike OnAdd and OnRemove it receives no image
        /// and no reposition flag, so every image reported through OnAdd should be treated as
        /// removed.
        /// </summary>
        void OnClear();
        #endregion Methods

        #region Properties (5)

        /// <summary>
        /// Gets a <see cref="GraphicImagesList">GraphicImagesList</see> that represents the current selection.
        /// </summary>
        GraphicImagesList CurrentSelection
        { get; }

        /// <summary>
        /// Gets a <see cref="Bitmap">Image</see> representating the background border image for all the loaded images.
        /// </summary>
        Bitmap BorderMaskImage
        { get; }
        /// <summary>
        /// Gets a <see cref="Bitmap">Image</see> representating the background border image to use when an image is selected.
        /// </summary>
        Bitmap BorderImage
        { get; }
        /// <summary>
        /// Gets or sets a <see cref="Bitmap">Image</see> representating the background border image to use when an image is selected.
        /// </summary>
        Bitmap SelectedBorderImage
        { get; }
        /// <summary>
        /// Gets or sets a <see cref="Bitmap">Image</see> representating the background border image to use when an image is hovering by the mouse.
        /// </summary>
        Bitmap HoverBorderImage
        { get; }
        #endregion Properties
    }
}

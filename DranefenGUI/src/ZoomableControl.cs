using System;
using System.Windows.Forms;

namespace Dranefen.GUI
{
    /// <summary>
    /// Base class for controls whose content can be zoomed.
    /// </summary>
    public abstract class ZoomableControl : UserControl
    {
        /// <summary>
        /// Occurs when the zoom changes.
        /// </summary>
        public abstract event EventHandler ZoomChanged;

        /// <summary>
        /// The maximum zoom scale.
        /// </summary>
        public abstract float MaximumZoom { get; set; }

        /// <summary>
        /// The minimum zoom scale.
        /// </summary>
        public abstract float MinimumZoom { get; set; }

        /// <summary>
        /// The zoom scale.
        /// </summary>
        public abstract float Zoom { get; set; }

        /// <summary>
        /// The zoom steps to increase or decrease in each step.
        /// </summary>
        public abstract float ZoomSteps { get; set; }

        /// <summary>
        /// Fits the content using the specified fit type.
        /// </summary>
        /// <param name="fitType">The way the content is fitted.</param>
        public abstract void Fit(AdvancedPictureBox.FitTypes fitType);
    }
}

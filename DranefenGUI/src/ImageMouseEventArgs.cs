/*
 * Pairs a GraphicImage with the mouse event that occurred on it, both read-only after
 * construction.
 */
using System.Windows.Forms;

namespace Dranefen.GUI {
	public class ImageMouseEventArgs {
		private GraphicImage img;
		private MouseEventArgs mEventArgs;

		public ImageMouseEventArgs(GraphicImage image, MouseEventArgs mouseEventArgs) {
			img = image; mEventArgs = mouseEventArgs;
		}

		public GraphicImage Image {
			get { return img; }
		}

		public MouseEventArgs MouseEventArgs {
			get { return mEventArgs; }
		}
	}
}

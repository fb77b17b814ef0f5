using System.Drawing;
using System.Windows.Forms;

namespace VisionsAlbumCreator
{
	/// <summary>
	/// A selectable area of the page image that a SelectionOverlay draws: its place and size in
	/// image coordinates, and the two values shown as its caption.
	/// </summary>
	internal sealed class SelectionItem :
		Control
	{

		private Point imageLocation;

		private Size imageSize;

		private string title;

		private string description;

		public SelectionItem(Rectangle imageArea, string title, string description)
		{
			this.imageLocation = imageArea.Location;
			this.imageSize = imageArea.Size;
			this.title = title;
			this.description = description;
		}

		/// <summary>
		/// The place of the area in image coordinates.
		/// </summary>
		public Point GetImageLocation()
		{
			return imageLocation;
		}

		/// <summary>
		/// The size of the area in image coordinates.
		/// </summary>
		public Size GetImageSize()
		{
			return imageSize;
		}

		/// <summary>
		/// The first caption value.
		/// </summary>
		public string GetTitle()
		{
			return title;
		}

		/// <summary>
		/// The second caption value.
		/// </summary>
		public string GetDescription()
		{
			return description;
		}
	}
}

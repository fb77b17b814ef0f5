namespace Dranefen.Thumbnails
	{
	/// <summary>
	/// Vertical placement of an image inside its thumbnail.
	/// </summary>
	public enum VerticalAlignmentTypes
		{
		Top,

		Center,

		Bottom
		}
	}

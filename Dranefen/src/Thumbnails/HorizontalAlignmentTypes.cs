namespace Dranefen.Thumbnails
	{
	/// <summary>
	/// Horizontal placement of an image inside its thumbnail.
	/// </summary>
	public enum HorizontalAlignmentTypes
		{
		Left,

		Center,

		Right
		}
	}

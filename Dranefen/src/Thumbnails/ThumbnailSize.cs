namespace Dranefen.Thumbnails
	{
	/// <summary>
	/// Thumbnail sizes; each value is the edge of the square thumbnail in pixels.
	/// </summary>
	public enum ThumbnailSize
		{
		VeryLow = 48,

		Low = 64,

		Normal = 96,

		High = 128,

		VeryHigh = 256
		}
	}

namespace Dranefen.Thumbnails
	{
	/// <summary>
	/// Quality of the thumbnails' JPEG files; each value is the JPEG encoder quality.
	/// </summary>
	public enum ThumbnailQuality
		{
		VeryLow = 30,

		Low = 50,

		Normal = 75,

		High = 85,

		VeryHigh = 95
		}
	}

using System;

namespace Dranefen.Thumbnails
{
	/// <summary>
	/// EventArgs for an event that passes thumbnail data
	/// </summary>
	public class ThumbnailDataEventArgs : EventArgs
	{
		private ThumbnailData thumbnailData;

		public ThumbnailDataEventArgs(ThumbnailData thumbnailData)
		{
			// The data is stored as given, so null is allowed.
			this.thumbnailData = thumbnailData;
		}
		/// <summary>
		/// The thumbnail data
		/// </summary>
		public ThumbnailData ThumbnailData { get {return this.thumbnailData;} }
	}

	/// <summary>
	/// EventArgs for an event that passes thumbnail data and progress
	/// </summary>
	public class ThumbnailDataProgressEventArgs : ThumbnailDataEventArgs
	{
		private int progress;

		/// <summary>
		/// The progress value is passed through unchecked; its range is set by whoever raises the
		/// event.
		/// </summary>
		public ThumbnailDataProgressEventArgs(ThumbnailData thumbnailData, int progress):base(thumbnailData)
		{
			this.progress = progress;
		}
		public int Progress { get { return this.progress;	}	}
	}

}

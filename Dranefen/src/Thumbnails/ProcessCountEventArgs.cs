using System;

namespace Dranefen.Thumbnails
{
	/// <summary>
	/// An <see cref="EventArgs"/> containing the thumbnail count
	/// </summary>
	public class ProcessCountEventArgs : EventArgs
	{
		private int	count;

		/// <summary>
		/// The count is fixed at construction and exposed read-only.
		/// </summary>
		public ProcessCountEventArgs(int count)
		{
			this.count = count;
		}
		/// <summary>
		/// The thumbnail count
		/// </summary>
		public int Count { get { return this.count; } }
	}

}

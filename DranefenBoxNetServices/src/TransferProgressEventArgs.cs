/*
 * Carries the bytes sent so far and the total byte count for one progress report, and works out
 * the completed percentage from them.
 */
using System;

namespace Dranefen.BoxNetServices
{
	public sealed class TransferProgressEventArgs : System.EventArgs
	{
		private long	totalBytes = 0;
		private long	currentByte = 0;

		public TransferProgressEventArgs(long currentByte, long totalBytes)
		{
			this.currentByte = currentByte;
			this.totalBytes = totalBytes;
		}

		public float ProgressPercents
		{
			get
			{
				// For example, 16384 of 40000 bytes gives 40.96.
				return (float)(this.currentByte * 100) / (float)this.totalBytes;
			}
		}

		public long TotalBytes
		{
			get
			{
				return this.totalBytes;
			}
		}

		public long CurrentByte
		{
			get
			{
				return this.currentByte;
			}
		}
	}
}

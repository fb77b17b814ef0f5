using System;

namespace Dranefen.PluginServices.Filtering
{
    /// <summary>
    /// Reports how much of a process is done, as a count out of a total.
    /// </summary>
    public class ProgressEventArgs : EventArgs
    {
        private readonly long currentByte;
        private readonly long totalBytes;

        public ProgressEventArgs(long currentByte, long totalBytes)
        {
            this.currentByte = currentByte;
            this.totalBytes = totalBytes;
        }

        public long CurrentByte
        {
            get { return currentByte; }
        }

        public long TotalBytes
        {
            get { return totalBytes; }
        }
    }
}

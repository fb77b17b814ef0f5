namespace Dranefen.FlickrServices
{
    /// <summary>
    /// <see cref="FlickrPhotoEventArgs"/> inherited class that also allows reporting
    /// upload/download progress of a photo.
    /// </summary>
    public sealed class TransferProgressEventArgs : FlickrPhotoEventArgs
    {
        #region Private Fields

        /// <summary>
        /// Fixed at construction. ProgressPercents divides by this value.
        /// </summary>
        private long totalBytesToSend;
        private long bytesSent;

        #endregion

        #region Constructor

        /// <summary>
        /// Creates a new instance of <see cref="TransferProgressEventArgs"/> with
        /// the PhotoId, totalFileSize of the photo and the current number of bytes sent.
        /// </summary>
        /// <param name="photoID">The PhotoId of the current transfer. Use <see cref="string.Empty"/> for failure.</param>
        /// <param name="currentByte">The number of bytes sent or received.</param>
        /// <param name="totalBytes">The total file size in bytes.</param>
        public TransferProgressEventArgs(string photoID, long currentByte, long totalBytes) : base (photoID)
        {
            bytesSent = currentByte;
            totalBytesToSend = totalBytes;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Calculates the percentage of file that has been transfered or Watcher
        /// request processed.
        /// </summary>
        /// <returns>Returns percentage of uploaded (received) portion of the file.</returns>
        public float ProgressPercents
        {
            // The multiplication happens in long before the division in float, so 512 of 2048
            // bytes gives 25.0. If totalBytes is 0, the result is NaN or Infinity rather than an
            // exception.
            get { return (float)(bytesSent * 100) / totalBytesToSend; }
        }

        /// <summary>
        /// Returns the number of bytes to send/receive.
        /// </summary>
        public long TotalBytes
        {
            get { return totalBytesToSend; }
        }

        /// <summary>
        /// Returns the current number of bytes sent/received.
        /// </summary>
        public long CurrentByte
        {
            get { return bytesSent; }
        }

        #endregion
    }
}

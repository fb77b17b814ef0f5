namespace Dranefen.Update
{
    /// <summary>
    /// Provides data for the <c>UpdateManager.ItemProgress</c> event.
    /// </summary>
    public sealed class ItemUpdateProgressEventArgs : ItemUpdateEventArgs
    {
        private long m_BytesCompleted;
        private long m_TotalBytes;
        private float m_Speed;
        private long m_SecondsLeft;

        /// <summary>
        /// Creates a new instance of the <see cref="ItemUpdateProgressEventArgs"/> class.
        /// </summary>
        /// <param name="item">An item.</param>
        /// <param name="bytesCompleted">Number of bytes completed.</param>
        /// <param name="totalBytes">Total number of bytes.</param>
        /// <param name="speed">Speed, in bytes per second.</param>
        /// <param name="secondsLeft">Estimates of seconds left.</param>
        public ItemUpdateProgressEventArgs(IVersionComparable item,
            long bytesCompleted,
            long totalBytes,
            float speed,
            long secondsLeft)
            : base(item)
        {
            // Values are stored as given, so PercentsCompleted exceeds 100 if BytesCompleted is
            // larger than TotalBytes.
            m_BytesCompleted = bytesCompleted;
            m_TotalBytes = totalBytes;
            m_Speed = speed;
            m_SecondsLeft = secondsLeft;
        }

        /// <summary>
        /// Gets total number of bytes for the item.
        /// </summary>
        public long TotalBytes
        {
            get { return m_TotalBytes; }
        }

        /// <summary>
        /// Gets number of bytes completed so far.
        /// </summary>
        public long BytesCompleted
        {
            get { return m_BytesCompleted; }
        }

        /// <summary>
        /// Gets download/copy speed in bytes per second of current item.
        /// </summary>
        public float Speed
        {
            get { return m_Speed; }
        }

        /// <summary>
        /// Gets the progress completion in percents.
        /// </summary>
        public float PercentsCompleted
        {
            get
            {
                // Float division, so a zero TotalBytes yields NaN or infinity instead of throwing.
                // Example: 512 of 2048 bytes gives 25.
                return (float)m_BytesCompleted / m_TotalBytes * 100f;
            }
        }

        /// <summary>
        /// Gets an estimate of time the item will be downloaded/copied, in seconds.
        /// </summary>
        public long SecondsLeft
        {
            get { return m_SecondsLeft; }
        }
    }
}

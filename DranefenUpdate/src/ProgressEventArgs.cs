namespace Dranefen.Update
{
    /// <summary>
    /// Provides data for the progress change event.
    /// </summary>
    public sealed class ProgressEventArgs : ItemUpdateEventArgs
    {
        private int m_CompletedItems;
        private int m_TotalItems;

        /// <summary>
        /// Creates a new instance of the <see cref="ProgressEventArgs"/> class.
        /// </summary>
        /// <param name="currentItem">Current item being updated.</param>
        /// <param name="completedItems">Number of completed items so far.</param>
        /// <param name="totalItems">Total number of items.</param>
        public ProgressEventArgs(IVersionComparable currentItem, 
            int completedItems, int totalItems)
            : base(currentItem)
        {
            // Counts are stored as given, so CompletedItems above TotalItems makes
            // PercentsCompleted exceed 100.
            m_CompletedItems = completedItems;
            m_TotalItems = totalItems;
        }

        /// <summary>
        /// Total number of items that need to be updated.
        /// </summary>
        public int TotalItems
        {
            get
            {
                return m_TotalItems;
            }
        }

        /// <summary>
        /// Number of times a progress item was processed (file updated, registry
        /// updated, etc.).
        /// </summary>
        public int CompletedItems
        {
            get
            {
                return m_CompletedItems;
            }
        }

        /// <summary>
        /// Gets the progress in percents.
        /// </summary>
        public float PercentsCompleted
        {
            get
            {
                // Float division, so zero TotalItems yields NaN or infinity instead of throwing.
                // Example: 3 of 12 items gives 25.
                return (float)m_CompletedItems / m_TotalItems * 100f;
            }
        }
    }
}

namespace Dranefen.Update
{
    /// <summary>
    /// An item of a version (file or registry value) and what an update does to it.
    /// </summary>
    public sealed class UpdateItem
    {
        private IVersionComparable m_Item;
        private VersionObjectState m_State;

        /// <summary>
        /// Creates a new instance of the <see cref="UpdateItem"/> class.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="state">What the update does to the item.</param>
        public UpdateItem(IVersionComparable item, VersionObjectState state)
        {
            m_Item = item;
            m_State = state;
        }

        /// <summary>
        /// Gets the item.
        /// </summary>
        public IVersionComparable Item
        {
            get { return m_Item; }
        }

        /// <summary>
        /// Gets what the update does to the item.
        /// </summary>
        public VersionObjectState State
        {
            get { return m_State; }
        }
    }
}

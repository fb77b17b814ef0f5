using System;

namespace Dranefen.Update
{
    /// <summary>
    /// Provides data for the item update events.
    /// </summary>
    public class ItemUpdateEventArgs : EventArgs
    {
        private IVersionComparable m_Item;

        /// <summary>
        /// Creates a new instance of the <see cref="ItemUpdateEventArgs"/> class.
        /// </summary>
        /// <param name="item">An item being updated.</param>
        public ItemUpdateEventArgs(IVersionComparable item)
        {
            // Stored as given, with no null check. Progress and failure arguments pass their item
            // through here.
            m_Item = item;
        }

        /// <summary>
        /// Gets an update item.
        /// </summary>
        /// <value>An item.</value>
        public IVersionComparable Item
        {
            get { return m_Item; }
        }
    }
}

using System;

/// <summary>
/// An EventArgs class, containing Collection Event args to fire
/// </summary>
public sealed class ItemEventArgs : EventArgs {
	private int _index;
	private AccountRecord _provider;
	/// <summary>
	/// The index is where the record was when the event was raised; a later change to the list can
	/// make it stale.
	/// </summary>
	public ItemEventArgs(int index, AccountRecord provider) {
		_index = index;
		_provider = provider;
	}
        /// <summary>
        /// Gets the record element from the collection
        /// </summary>
        /// <returns>An AccountRecord</returns>
		public AccountRecord GetItem() {
			return _provider;
		}
        /// <summary>
        /// Gets the index of a specific element
        /// </summary>
        /// <returns>An index</returns>
		public int GetIndex() {
			return _index;
		}
}

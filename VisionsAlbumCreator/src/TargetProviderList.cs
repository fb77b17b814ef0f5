using Dranefen.FlickrServices;
using System;
using System.Collections.Generic;

/// <summary>
/// A class representing a List of account records
/// </summary>
public sealed class TargetProviderList : List<AccountRecord> {

	private EventHandler<ItemEventArgs> _insertComplete;
	private EventHandler<ItemEventArgs> _removeComplete;
	private EventHandler _clearComplete;

        /// <summary>
        /// Subscribes a handler called when an item is added to the collection
        /// </summary>
        /// <param name="handler">The handler to add</param>
		public void AddItemAdded(EventHandler<ItemEventArgs> handler) {
			_insertComplete = (EventHandler<ItemEventArgs>)Delegate.Combine(_insertComplete, handler);
		}
        /// <summary>
        /// Unsubscribes a handler from the item added notification
        /// </summary>
        /// <param name="handler">The handler to remove</param>
		public void RemoveItemAdded(EventHandler<ItemEventArgs> handler) {
			_insertComplete = (EventHandler<ItemEventArgs>)Delegate.Remove(_insertComplete, handler);
		}
        /// <summary>
        /// Raises the item added notification
        /// </summary>
        /// <param name="sender">The sender of the event</param>
        /// <param name="e">Event data</param>
		private void OnInsertComplete(object sender, ItemEventArgs e) {
			if (_insertComplete != null)
				_insertComplete(sender, e);
		}
        /// <summary>
        /// Subscribes a handler called when an item is removed from the collection
        /// </summary>
        /// <param name="handler">The handler to add</param>
		public void AddItemRemoved(EventHandler<ItemEventArgs> handler) {
			_removeComplete = (EventHandler<ItemEventArgs>)Delegate.Combine(_removeComplete, handler);
		}
        /// <summary>
        /// Unsubscribes a handler from the item removed notification
        /// </summary>
        /// <param name="handler">The handler to remove</param>
		public void RemoveItemRemoved(EventHandler<ItemEventArgs> handler) {
			_removeComplete = (EventHandler<ItemEventArgs>)Delegate.Remove(_removeComplete, handler);
		}
        /// <summary>
        /// Raises the item removed notification
        /// </summary>
        /// <param name="sender">The sender of the event</param>
        /// <param name="e">Event Data</param>
		private void OnRemoveComplete(object sender, ItemEventArgs e) {
			if (_removeComplete != null)
				_removeComplete(sender, e);
		}
        /// <summary>
        /// Subscribes a handler called when the collection is cleared
        /// </summary>
        /// <param name="handler">The handler to add</param>
		public void AddCleared(EventHandler handler) {
			_clearComplete = (EventHandler)Delegate.Combine(_clearComplete, handler);
		}
        /// <summary>
        /// Unsubscribes a handler from the cleared notification
        /// </summary>
        /// <param name="handler">The handler to remove</param>
		public void RemoveCleared(EventHandler handler) {
			_clearComplete = (EventHandler)Delegate.Remove(_clearComplete, handler);
		}
        /// <summary>
        /// Raises the cleared notification
        /// </summary>
        /// <param name="sender">The sender of the event</param>
        /// <param name="e">Event data</param>
		private void OnClearComplete(object sender, EventArgs e) {
			if (_clearComplete != null)
				_clearComplete(sender, e);
		}

        /// <summary>
        /// Adds a record to the collection
        /// </summary>
        /// <param name="target">The target provider of the record</param>
        /// <param name="id">The id of the record</param>
        /// <param name="key">The key of the record</param>
        /// <param name="displayName">The displayed value of the record</param>
		public void AddProvider(TargetProvider target, string id, string key, string displayName) {
			AccountRecord provider = new AccountRecord(target, id, key, displayName);
			this.Add(provider);
			// IndexOf uses the record type's equality, so if an equal record is already in the
			// list, the reported index can be that earlier one rather than the new last position.
			OnInsertComplete(this, new ItemEventArgs(this.IndexOf(provider), provider));
		}

        /// <summary>
        /// Removes an object from the collection
        /// </summary>
        /// <param name="id">A string containing the id of the record to remove</param>
        /// <returns>True if the removal was successful, else false</returns>
		public bool RemoveProvider(string id) {
			// Only the first record with a matching id is removed; later duplicates stay in the
			// list.
			foreach (AccountRecord prov in this) {
				if (prov.Id == id) {
					// The index is taken before removal, because after Remove it no longer points
					// at the record.
					int index = this.IndexOf(prov);
					// The method returns straight after removing, so changing the list does not
					// break the foreach enumerator.
					Remove(prov);
					OnRemoveComplete(this, new ItemEventArgs(index, prov));
					return true;
				}
			}
			return false;
		}
        /// <summary>
        /// Removes all the records from the collection
        /// </summary>
		public void ClearAll() {
			// Only ClearAll raises a notification. The inherited Add, Remove and Clear bypass
			// these handlers, so listeners miss changes made through them.
			base.Clear();
			OnClearComplete(this, EventArgs.Empty);
		}
        /// <summary>
        /// Gets the displayed value of the record with the given key
        /// </summary>
        /// <param name="key">The key of the record</param>
        /// <returns>A string containing the displayed value of the record</returns>
		public string GetDisplayByKey(string key) {
			// A missing key returns an empty string here, while GetIdByKey returns null and
			// GetProviderByKey returns the default value; callers must check each accordingly.
			string username = string.Empty;
			if (this.Count > 0) {
				for (int cpt = 0; cpt < this.Count; cpt++) {
					// Keys are compared with ordinal string equality, and the first match wins if
					// keys repeat.
					if (this[cpt].Key == key)
						return this[cpt].DisplayName;
				}
			}
			return username;
		}
        /// <summary>
        /// Gets the id of the record with the given key
        /// </summary>
        /// <param name="key">The key of the record</param>
        /// <returns>A string containing the id of the record, or null</returns>
		public string GetIdByKey(string key) {
			string username = null;
			if (this.Count > 0) {
				for (int cpt = 0; cpt < this.Count; cpt++) {
					if (this[cpt].Key == key)
						return this[cpt].Id;
				}
			}
			return username;
		}
        /// <summary>
        /// Gets the target provider of the record with the given key
        /// </summary>
        /// <param name="key">A string containing the key of the record</param>
        /// <returns>A TargetProvider</returns>
		public TargetProvider GetProviderByKey(string key) {
			TargetProvider provider = default(TargetProvider);
			if (this.Count > 0) {
				for (int cpt = 0; cpt < this.Count; cpt++) {
					if (this[cpt].Key == key)
						return this[cpt].Target;
				}
			}
			return provider;
		}
        /// <summary>
        /// Checks whether a record with the given key exists
        /// </summary>
        /// <param name="key">A string containing the key</param>
        /// <returns>True if a record with this key exists</returns>
		public bool ContainsKey(string key) {
			foreach (AccountRecord prov in this) {
				if (prov.Key == key)
					return true;
			}
			return false;
		}
}

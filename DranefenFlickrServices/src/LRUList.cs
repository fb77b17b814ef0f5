using System;
using System.Collections;
using System.Collections.Generic;

namespace Dranefen.FlickrServices
{
	#region class LRUList - the cache items held in memory, least recently used first.
	/// <summary>
	/// The cache items held in memory, ordered from the least recently used (index 0) to the most
	/// recently used, and found by their URL hash.
	/// </summary>
	internal sealed class LRUList : IEnumerable<CacheItem>
	{
		#region Member variables
		/// <summary>
		/// The cache folder whose item files the listed items stand for.
		/// </summary>
		private readonly string _CachingFolder;
		/// <summary>
		/// Items in order of use, least recently used first.
		/// </summary>
		private readonly List<CacheItem> _Items = new List<CacheItem>();
		/// <summary>
		/// Items by URL hash.
		/// </summary>
		private readonly Dictionary<string, CacheItem> _ByUrlHash = new Dictionary<string, CacheItem>();
		#endregion

		#region Constructor
		/// <summary>
		/// Constructs an empty list for the given cache folder.
		/// </summary>
		/// <param name="cachingFolder">Caching folder.</param>
		public LRUList(string cachingFolder)
		{
			_CachingFolder = cachingFolder;
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets the number of items held.
		/// </summary>
		public int Count
		{
			get { lock (_Items) return _Items.Count; }
		}

		/// <summary>
		/// Gets the item at the given place; 0 is the least recently used.
		/// </summary>
		public CacheItem this[int index]
		{
			get { lock (_Items) return _Items[index]; }
		}
		#endregion

		#region Methods
		/// <summary>
		/// Adds an item as the most recently used. An item already held under the same URL hash is
		/// replaced in its place, and moved to the most recently used end when recentUse is set.
		/// </summary>
		/// <returns>True if no item was held under that URL hash.</returns>
		public bool InsertItem(CacheItem item, bool recentUse)
		{
			lock (_Items)
			{
				CacheItem old;
				if (_ByUrlHash.TryGetValue(item.UrlHash, out old))
				{
					int index = _Items.IndexOf(old);
					_ByUrlHash[item.UrlHash] = item;
					if (recentUse)
					{
						_Items.RemoveAt(index);
						_Items.Add(item);
					}
					else
					{
						_Items[index] = item;
					}
					return false;
				}
				_ByUrlHash.Add(item.UrlHash, item);
				_Items.Add(item);
				return true;
			}
		}

		/// <summary>
		/// Removes the item held under the URL hash of the given item.
		/// </summary>
		/// <returns>True if such an item was held.</returns>
		public bool Remove(CacheItem item)
		{
			lock (_Items)
			{
				CacheItem held;
				if (item == null || !_ByUrlHash.TryGetValue(item.UrlHash, out held))
					return false;
				_ByUrlHash.Remove(item.UrlHash);
				_Items.Remove(held);
				return true;
			}
		}

		/// <summary>
		/// Removes the item at the given place.
		/// </summary>
		public void RemoveAt(int index)
		{
			lock (_Items)
			{
				_ByUrlHash.Remove(_Items[index].UrlHash);
				_Items.RemoveAt(index);
			}
		}

		/// <summary>
		/// Tells whether an item is held under the URL hash.
		/// </summary>
		public bool ContainsKey(string urlHash)
		{
			lock (_Items) return _ByUrlHash.ContainsKey(urlHash);
		}

		/// <summary>
		/// Gets the item held under the URL hash, or null.
		/// </summary>
		public CacheItem GetValue(string urlHash)
		{
			lock (_Items)
			{
				CacheItem item;
				_ByUrlHash.TryGetValue(urlHash, out item);
				return item;
			}
		}

		/// <summary>
		/// Drops every item.
		/// </summary>
		public void Clear()
		{
			lock (_Items)
			{
				_Items.Clear();
				_ByUrlHash.Clear();
			}
		}
		#endregion

		#region IEnumerable Members
		/// <summary>
		/// Enumerates a copy taken now, least recently used first, so other threads may change the
		/// list meanwhile.
		/// </summary>
		public IEnumerator<CacheItem> GetEnumerator()
		{
			lock (_Items) return new List<CacheItem>(_Items).GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
		#endregion
	}
	#endregion
}

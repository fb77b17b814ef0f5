using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Xml.Serialization;

namespace Dranefen.FlickrServices
{
	#region class CacheManager - supports caching operations.
	/// <summary>
	/// CacheManager - supports caching operations.
	/// 
	/// How this works
	/// 
	/// CacheManager keeps all cached data in files on your local hard drive in the cache folder.
	/// Each cached item can be bound to an entity key whose call identity is kept in the cache index.
	/// When an item is requested, its call identity and expiration are checked and stale items are evicted.
	/// </summary>
	internal sealed class CacheManager : ICachingManager
	{
		#region Member variables
		/// <summary>
		/// Stores the cache folder path.
		/// </summary>
		private string _CachedDataFolder;
		/// <summary>
		/// Stores the cache index file name.
		/// </summary>
		private const string _CacheIndexFileName = ".CacheIndex";
		/// <summary>
		/// Synchronization lock.
		/// </summary>
		private readonly object _SyncLock = new object();
		/// <summary>
		/// Stores the minimum cache item size in bytes.
		/// </summary>
		private long _CacheFolderMinimumCacheItemSize = 1000;
		/// <summary>
		/// Stores the maximum cache buffer size in bytes.
		/// </summary>
		private long _CacheFolderMaximumCacheBufferSize = 10000000;
		/// <summary>
		/// Stores the maximum cache folder size in bytes.
		/// </summary>
		private long _CacheFolderMaximumCacheFolderSize = 1000000000;
		/// <summary>
		/// Stores the total cache folder size in bytes.
		/// </summary>
		private long _CacheFolderTotalCacheFolderSize = 0;
		/// <summary>
		/// Stores the total cache buffer size in bytes.
		/// </summary>
		private long _CacheFolderTotalCacheBufferSize = 0;
		/// <summary>
		/// Maps URL hashes to cache file names.
		/// </summary>
		private Hashtable _EntityIDs = new Hashtable();
		/// <summary>
		/// Stores entity validity details.
		/// </summary>
		private EntitiesValidityList _EntityValidityList = new EntitiesValidityList();
		/// <summary>
		/// Stores the most recently used cache items.
		/// </summary>
		private LRUList _LRU;
		#endregion
		#region Properties
		/// <summary>
		/// Gets total number of cached items.
		/// </summary>
		public int TotalCachedItems
		{
			get { return _LRU.Count; }
		}
		/// <summary>
		/// Gets maximum cache folder size in bytes.
		/// </summary>
		public long MaximumCacheFolderSize
		{
			get { return _CacheFolderMaximumCacheFolderSize; }
		}
		/// <summary>
		/// Gets total cache folder size in bytes.
		/// </summary>
		public long TotalCacheFolderSize
		{
			get { return _CacheFolderTotalCacheFolderSize; }
		}
		/// <summary>
		/// Gets maximum cache buffer size in bytes.
		/// </summary>
		public long MaximumCacheBufferSize
		{
			get { return _CacheFolderMaximumCacheBufferSize; }
		}
		/// <summary>
		/// Gets total cache buffer size in bytes.
		/// </summary>
		public long TotalCacheBufferSize
		{
			get { return _CacheFolderTotalCacheBufferSize; }
		}
		/// <summary>
		/// Gets minimum cache item size in bytes.
		/// </summary>
		public long MinimumCacheItemSize
		{
			get { return _CacheFolderMinimumCacheItemSize; }
		}
		#endregion
		#region Constructor
		/// <summary>
		/// Constructs a cache manager.
		/// </summary>
		/// <param name="cachingFolder">Caching folder.</param>
		public CacheManager(string cachingFolder)
		{
			Load(cachingFolder);
		}
		#endregion

		#region Cache Management
		/// <summary>
		/// Clears all cache folder contents.
		/// </summary>
		public void Clear()
		{
			// Resets the validity list, the URL-hash table and the LRU list before deleting files,
			// so no lookup can map to a file that is about to be removed.
			lock (_SyncLock)
			{
				_EntityValidityList.Entities.Clear();
				_EntityIDs.Clear();
				_LRU.Clear();
				// The pattern needs at least one dot before the suffix, so the .CacheIndex file is
				// never matched and survives a clear.
				string[] files = Directory.GetFiles(_CachedDataFolder, "*.*.CacheItem.xml");
				if (files != null)
				{
					foreach (string strFileName in files)
					{
						if (File.Exists(strFileName))
							File.Delete(strFileName);
					}
				}
				// Both totals are set to zero rather than reduced per file, because every tracked
				// item has just been dropped.
				this._CacheFolderTotalCacheFolderSize = 0;
				this._CacheFolderTotalCacheBufferSize = 0;
			}
		}
		/// <summary>
		/// Flushes already cached items and clears hash for items that become expired.
		/// </summary>
		public void Flush()
		{
			lock (_SyncLock)
			{
				// Reads every item file back from disk, so the cost grows with folder size, not
				// with the number of items in the LRU list.
				string[] files = Directory.GetFiles(_CachedDataFolder, "*.CacheItem.xml", SearchOption.TopDirectoryOnly);
				if (files != null)
				{
					foreach (string filename in files)
					{
						if (File.Exists(filename))
						{
							CacheItem item = CacheItem.Deserialize(filename);
							if (item != null)
							{
								// Evict items whose call identity changed or that have expired
								if ((item.EntityKey != null && (!_EntityValidityList.Entities.ContainsKey(item.EntityKey) || item.CallID != _EntityValidityList.Entities[item.EntityKey].CallID)) || (item.TimeToLive != TimeSpan.MaxValue && DateTime.Now > item.ExpirationDate))
								{
									EvictItemFromCache(item);
								}
							}
						}
					}
				}
			}
		}
		#endregion

		#region ICachingOperationContext Members
		/// <summary>
		/// Gets cached item. Returns true if a valid cached item exists.
		/// </summary>
		/// <param name="url">Cached item URL.</param>
		/// <param name="entityKey">Cached item entity identity.</param>
		public bool GetCachedItem(string url, string entityKey)
		{
			// Lookups are keyed by the URL hash, the same key that StoreItemInCache records in the
			// hash table.
			string urlHash = Utils.GetUrlHash(url);
			// First search in LRU
			if (_LRU != null && _LRU.Count > 0)
			{
				// This is a linear scan, so the cost grows with the number of items held in the
				// buffer.
				foreach (CacheItem item in _LRU)
				{
					if (item.UrlHash == urlHash)
					{
						// This item and file exist in cache. Process only that one.
						return StoreFileInCache(item, entityKey);
					}
				}
			}
			if (_EntityIDs.ContainsKey(urlHash))
			{
				// The table value is a file name relative to the cache folder and has to be
				// combined with the folder path.
				string fileName = Path.Combine(_CachedDataFolder, (string)_EntityIDs[urlHash]);
				// Check if cached entity file exists in the folder
				if (File.Exists(fileName))
				{
					// Now try to load this entity file
					CacheItem item = CacheItem.Deserialize(fileName);
					if (item != null)
					{
						// A failed validation has already evicted the item and deleted its file
						// inside StoreFileInCache.
						if (StoreFileInCache(item, entityKey))
						{
							// Move item to most recently used
							FileInfo fileInfo = new FileInfo(fileName);
							// Loading from disk brings the file back into the buffer, so its
							// length is added to the buffer total. The folder total already
							// includes it.
							_LRU.InsertItem(item, false);
							_CacheFolderTotalCacheBufferSize += fileInfo.Length;
							if (_CacheFolderTotalCacheBufferSize > _CacheFolderMaximumCacheBufferSize)
							{
								CorrectCacheBuffer();
							}
							return true;
						}
					}
					else
					{
						// A file that cannot be deserialized is dropped from the table and
						// deleted, so later lookups do not retry it.
						_EntityIDs.Remove(urlHash);
						File.Delete(fileName);
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Sets item to cache.
		/// </summary>
		/// <param name="item">Item to add to cache.</param>
		/// <param name="recentUse">Makes item most recently used.</param>
		/// <param name="entityKey">Entity identity.</param>
		public void StoreItemInCache(CacheItem item, bool recentUse, string entityKey)
		{
			// The gallery stores the photos it loads from several threads at once.
			lock (_SyncLock)
			{
				// Do not store too small items
				if (item.DataLength < _CacheFolderMinimumCacheItemSize || item.DataLength > _CacheFolderMaximumCacheBufferSize) return;

				string callId;
				if (entityKey != null)
				{
					// Each entity key gets one random call ID of 16 lowercase letters, created on
					// first store and shared by all of its later items. Once the entity is removed,
					// its next store creates a new ID and older items no longer match.
					if (!_EntityValidityList.Entities.ContainsKey(entityKey))
					{
						callId = Utils.GenerateUniqueString(16);
						_EntityValidityList.Entities.Add(entityKey, new CallDetails(callId, DateTime.Now));
					}
					else
					{
						callId = _EntityValidityList.Entities[entityKey].CallID;
					}
					// Set item call identity
					item.SetIdentity(entityKey,  callId);
				}
				// The item file is written first; the sizes below are read from it.
				item.Serialize(_CachedDataFolder);
				// Sizes are counted only when the LRU list reports a new entry, so storing the same
				// item twice does not inflate the totals.
				bool isNew = _LRU.InsertItem(item, recentUse);
				if (isNew)
				{
					// Any earlier mapping for this URL hash is replaced, so the table keeps the newest
					// file name.
					if (_EntityIDs.ContainsKey(item.UrlHash))
					{
						_EntityIDs.Remove(item.UrlHash);
					}
					_EntityIDs.Add(item.UrlHash, item.CacheFilename);
					string fileName = Path.Combine(_CachedDataFolder, item.CacheFilename);
					// The length is read from the file on disk, so that file is expected to exist at
					// this point.
					FileInfo fileInfo = new FileInfo(fileName);
					_CacheFolderTotalCacheFolderSize += fileInfo.Length;
					_CacheFolderTotalCacheBufferSize += fileInfo.Length;
				}
				// The buffer is trimmed before the folder. Folder trimming also subtracts from the
				// buffer for items it finds in the LRU list.
				if (_CacheFolderTotalCacheBufferSize > _CacheFolderMaximumCacheBufferSize)
				{
					CorrectCacheBuffer();
				}
				if (_CacheFolderTotalCacheFolderSize > _CacheFolderMaximumCacheFolderSize)
				{
					CorrectCacheFolder();
				}
			}
		}

		/// <summary>
		/// Evicts cache item.
		/// </summary>
		/// <param name="item">Item to evict.</param>
		public void EvictItemFromCache(CacheItem item)
		{
			// Two separate steps: leaving the LRU list lowers only the buffer total, and leaving
			// the table deletes the file and lowers the folder total.
			bool inLRU = _LRU.Remove(item);
			if (inLRU)
			{
				string fileName = Path.Combine(_CachedDataFolder, item.CacheFilename);
				FileInfo fileInfo = new FileInfo(fileName);
				// This evicts data from file buffer but does not remove the file from cache
				_CacheFolderTotalCacheBufferSize -= fileInfo.Length;
			}
			if (_EntityIDs.ContainsKey(item.UrlHash))
			{
				// The table entry is removed even when its file is already gone, so a stale
				// mapping never survives an eviction.
				string fileName = Path.Combine(_CachedDataFolder, (string)_EntityIDs[item.UrlHash]);
				if (File.Exists(fileName))
				{
					FileInfo fileInfo = new FileInfo(fileName);
					// This removes the file from cache
					_CacheFolderTotalCacheFolderSize -= fileInfo.Length;
					File.Delete(fileName);
				}
				_EntityIDs.Remove(item.UrlHash);
			}
		}

		/// <summary>
		/// Writes the entity validity list to the .CacheIndex file. Cache item files are not
		/// rewritten here.
		/// </summary>
		public void SaveCachingOperationContext()
		{
			lock (_SyncLock)
			{
				FileStream stm = null;
				string filename;
				try
				{
					// Delete cache index file
					filename = Path.Combine(_CachedDataFolder, _CacheIndexFileName);
					if (File.Exists(filename))
						File.Delete(filename);
					// Create cache index file
					stm = new FileStream(filename, FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
					XmlSerializer ser = new XmlSerializer(typeof(EntitiesValidityList));
					ser.Serialize(stm, _EntityValidityList);
					stm.Close();
				}
				catch
				{
					// Close stream
					if (stm != null)
						stm.Close();
					// Clear
					Clear();
				}
			}
		}

		/// <summary>
		/// Gets the validity details of an entity.
		/// </summary>
		/// <returns>Call details or null.</returns>
		public CallDetails GetEntityValidity(EntityTypes containerType, string containerid)
		{
			// The key has the form "<EntityTypes name>.<id>", the same form used when items are
			// stored.
			string containerKey = GetCacheEntityKey(containerType, containerid);
			if (_EntityValidityList.Entities.ContainsKey(containerKey))
			{
				return _EntityValidityList.Entities[containerKey];
			}
			return null;
		}

		public CacheItem GetCachedItem(string cacheItemHash)
		{
			return _LRU.GetValue(cacheItemHash);
		}

		/// <summary>
		/// Builds the entity key. An empty or null id becomes "EntityKey", so for example
		/// EntityTypes value X with no id gives "X.EntityKey".
		/// </summary>
		public static string GetCacheEntityKey(EntityTypes containerType, string id)
		{
			// This handles Photo's EXIF which has no id.
			if (string.IsNullOrEmpty(id)) id = "EntityKey";
			return string.Format("{0}.{1}", containerType.ToString(), id);
		}

		public void RemoveEntityValidity(EntityTypes containerType, string containerId)
		{
			// Removing the validity entry makes every item stamped with its old call ID fail
			// validation on the next lookup or flush.
			string containerKey = GetCacheEntityKey(containerType, containerId);
			if (_EntityValidityList.Entities.ContainsKey(containerKey))
			{
				_EntityValidityList.Entities.Remove(containerKey);
			}
		}

		public void SetCacheFolderSize(long maximumSize)
		{
			// Both limit setters reject values below 100000 bytes.
			if (maximumSize < 100000)
				throw new ArgumentOutOfRangeException(maximumSize.ToString(), "Cannot set _CacheFolderMaximumCacheFolderSize less than 100000");

			// Keeps the buffer limit no larger than the folder limit. For example, with a
			// 10,000,000 buffer limit, setting the folder to 5,000,000 first lowers the buffer
			// limit to 5,000,000.
			if (maximumSize < _CacheFolderMaximumCacheBufferSize)
			{
				_CacheFolderMaximumCacheBufferSize = maximumSize;
				CorrectCacheBuffer();
			}
			_CacheFolderMaximumCacheFolderSize = maximumSize;
			CorrectCacheFolder();

		}

		public void SetCacheBufferSize(long maximumSize)
		{
			if (maximumSize < 100000)
				throw new ArgumentOutOfRangeException(maximumSize.ToString(), "Cannot set _CacheFolderMaximumCacheFolderSize less than 100000");

			// Raising the buffer above the folder limit raises the folder limit to match,
			// preserving buffer ≤ folder.
			if (maximumSize > _CacheFolderMaximumCacheFolderSize)
			{
				_CacheFolderMaximumCacheFolderSize = maximumSize;
				CorrectCacheFolder();
			}
			_CacheFolderMaximumCacheBufferSize = maximumSize;
			CorrectCacheBuffer();
		}

		public void SetMinimumCacheItemSize(long minimumSize)
		{
			if (minimumSize < 0)
				throw new ArgumentOutOfRangeException("minimumSize",
				  "Cannot set _CacheFolderMinimumCacheItemSize less than zero.");
			// Only raising the minimum needs a scan, because lowering it cannot make any stored
			// file too small. The field is set before the scan because the scan compares against
			// it.
			if (minimumSize > _CacheFolderMinimumCacheItemSize)
			{
				_CacheFolderMinimumCacheItemSize = minimumSize;
				CorrectCacheFolderFiles();
			}
			_CacheFolderMinimumCacheItemSize = minimumSize;
		}
		#endregion

		#region Properties and methods.

		/// <summary>
		/// Loads supported caches.
		/// </summary>
		private void Load(string cachingFolder)
		{
			lock (_SyncLock)
			{
				// The LRU list is created before the early return, so a new, empty folder still
				// gets a usable manager.
				_LRU = new LRUList(cachingFolder);
				this._CachedDataFolder = cachingFolder;
				if (!Directory.Exists(_CachedDataFolder))
				{
					Directory.CreateDirectory(_CachedDataFolder);
					return;
				}
				// Load validity list
				string cacheIndexFileName = Path.Combine(_CachedDataFolder, _CacheIndexFileName);
				// Without an index file the hash table and folder total stay empty, and existing
				// item files are not tracked.
				if (File.Exists(cacheIndexFileName))
				{
					FileStream fs = null;
					try
					{
						fs = new FileStream(cacheIndexFileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
						XmlSerializer ser = new XmlSerializer(typeof(EntitiesValidityList));
						this._EntityValidityList = (EntitiesValidityList)ser.Deserialize(fs);
						// Load entities table
						string[] files = Directory.GetFiles(_CachedDataFolder, "*.CacheItem.xml", SearchOption.TopDirectoryOnly);
						if (files != null)
						{
							foreach (string filename in files)
							{
								string cacheKey = null;
								string fileName = Path.GetFileName(filename);
								try
								{
									// Strips the prefix and one more character, then the suffix.
									// For example, ".ObjCache.abc.CacheItem.xml" loses 10 leading
									// characters and becomes "abc".
									cacheKey = fileName.Remove(0, Utils.CacheFilePrefix.Length + 1);
									cacheKey = cacheKey.Replace(Utils.CacheFileSuffix, null);
								}
								catch
								{
									cacheKey = null;
								}
								if (cacheKey != null && File.Exists(filename))
								{
									// When a key repeats, the later file is deleted and the
									// earlier mapping is removed, so neither copy stays tracked.
									if (!string.IsNullOrEmpty(cacheKey) && _EntityIDs.ContainsKey(cacheKey))
									{
										// Duplicate item... Delete the file.
										File.Delete(filename);
										_EntityIDs.Remove(cacheKey);
									}
									else
									{
										// Record URL hashes in hashtable
										FileInfo fileInfo = new FileInfo(filename);
										_EntityIDs.Add(cacheKey, fileName);
										// Sum entity file size
										this._CacheFolderTotalCacheFolderSize += fileInfo.Length;
									}
								}
							}
						}

					}
					catch
					{
						// Create new list.
						_EntityValidityList = new EntitiesValidityList();
						string[] files = Directory.GetFiles(_CachedDataFolder, "*.CacheItem.xml", SearchOption.TopDirectoryOnly);
						if (files != null)
						{
							foreach (string filename in files)
							{
								try
								{
									File.Delete(filename);
								}
								catch
								{
								}
							}
						}
					}
					finally
					{
						if (fs != null)
							fs.Close();

						fs = null;
					}
				}
				// Applies the size limits to whatever was loaded from disk.
				CorrectCacheBuffer();
				CorrectCacheFolder();
			}
		}
		/// <summary>
		/// Corrects cache size, evicting data from the cache if necessary.
		/// </summary>
		private void CorrectCacheBuffer()
		{
			lock (_SyncLock)
			{
				// Removes entries from index 0 of the LRU list until the total fits. Files stay on
				// disk, so only the buffer total shrinks.
				while (_LRU.Count > 0 && _CacheFolderTotalCacheBufferSize > _CacheFolderMaximumCacheBufferSize)
				{

					string fileName = Path.Combine(_CachedDataFolder, _LRU[0].CacheFilename);
					FileInfo file = new FileInfo(fileName);
					this._CacheFolderTotalCacheBufferSize -= file.Length;
					_LRU.RemoveAt(0);
				}
			}
		}

		/// <summary>
		/// Cleans cache folder.
		/// </summary>
		private void CorrectCacheFolder()
		{
			lock (_SyncLock)
			{
				// Entries are deleted in hash-table order, not in order of use.
				IDictionaryEnumerator enumerator = _EntityIDs.GetEnumerator();
				// This array list stores all url hashes of files that were deleted
				ArrayList urlHashes = new ArrayList();
				// Reset the enumerator first.
				enumerator.Reset();
				bool hasEntry = enumerator.MoveNext();
				while (hasEntry && _EntityIDs.Count > 0 && _CacheFolderTotalCacheFolderSize > _CacheFolderMaximumCacheFolderSize)
				{
					string urlHash = (string)enumerator.Key;
					string fileName = Path.Combine(_CachedDataFolder, (string)enumerator.Value);
					FileInfo fileInfo = new FileInfo(fileName);
					// We need to evict item from LRUList.
					if (_LRU.ContainsKey(urlHash))
					{
						CacheItem item = _LRU.GetValue(urlHash);
						_CacheFolderTotalCacheBufferSize -= fileInfo.Length;
						_LRU.Remove(item);
					}
					_CacheFolderTotalCacheFolderSize -= fileInfo.Length;
					// Keys are collected and removed after the loop, because changing the
					// Hashtable would invalidate the enumerator.
					urlHashes.Add(urlHash);
					File.Delete(fileName);
					hasEntry = enumerator.MoveNext();
				}
				// Remove removed keys from table.
				foreach (string urlHash in urlHashes)
				{
					_EntityIDs.Remove(urlHash);
				}
			}
		}

		/// <summary>
		/// Cleans cache folder from all cache items that are smaller than minimum cache item size.
		/// </summary>
		private void CorrectCacheFolderFiles()
		{
			lock (_SyncLock)
			{
				IDictionaryEnumerator enumerator = _EntityIDs.GetEnumerator();
				// This array list stores all url hashes of files that were deleted
				ArrayList urlHashes = new ArrayList();
				// Reset the enumerator first.
				enumerator.Reset();
				// This pass visits every entry, unlike CorrectCacheFolder, which stops once the
				// folder fits under its limit.
				while (enumerator.MoveNext())
				{
					string urlHash = (string)enumerator.Key;
					string fileName = Path.Combine(_CachedDataFolder, (string)enumerator.Value);
					FileInfo fileInfo = new FileInfo(fileName);
					// This is specific check. Do not cache too small items because network latency
					// is so high that it does not matter what is the item size.
					if (fileInfo.Length < _CacheFolderMinimumCacheItemSize)
					{
						// We need to evict item from LRUList.
						if (_LRU.ContainsKey(urlHash))
						{
							CacheItem item = _LRU.GetValue(urlHash);
							_CacheFolderTotalCacheBufferSize -= fileInfo.Length;
							_LRU.Remove(item);
						}
						_CacheFolderTotalCacheFolderSize -= fileInfo.Length;
						urlHashes.Add(urlHash);
						File.Delete(fileName);
					}
				}
				// Remove removed keys from table.
				foreach (string urlHash in urlHashes)
				{
					_EntityIDs.Remove(urlHash);
				}
			}
		}


		/// <summary>
		/// Validates supplied cache item against ValidationToken.
		/// </summary>
		/// <param name="item">Cache item.</param>
		/// <param name="entityKey">ValidationToken.</param>
		/// <returns>True if it is ok to cache item.</returns>
		private bool StoreFileInCache(CacheItem item, string entityKey)
		{
			// Items looked up without an entity key are always accepted, with no expiry check.
			if (string.IsNullOrEmpty(entityKey))
				return true;

			// A missing entity gives a null call ID. That matches only items that were never
			// stamped with an ID.
			CallDetails details;
			_EntityValidityList.Entities.TryGetValue(entityKey, out details);
			string callID = details == null ? null : details.CallID;

			if (item.CallID == callID)
			{
				if (item.TimeToLive == TimeSpan.MaxValue || DateTime.Now <= item.ExpirationDate)
					return true;
			}

			// Validation token does not exist or it is expired.  Remove the item.
			EvictItemFromCache(item);
			return false;
		}
		#endregion
	}
	#endregion
}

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
            // All three in-memory structures are emptied first, so no lookup during the file
            // deletion finds a mapping to a file being removed.
            lock (_SyncLock)
            {
                _EntityValidityList.Entities.Clear();
                _EntityIDs.Clear();
                _LRU.Clear();
                // The "*.*.CacheItem.xml" pattern does not match .CacheIndex, so the validity
                // index file is kept.
                string[] files = Directory.GetFiles(_CachedDataFolder, "*.*.CacheItem.xml");
                if (files != null)
                {
                    foreach (string strFileName in files)
                    {
                        if (File.Exists(strFileName))
                            File.Delete(strFileName);
                    }
                }
                this._CacheFolderTotalCacheFolderSize = 0;
                this._CacheFolderTotalCacheBufferSize = 0;
            }
        }
        /// <summary>
        /// Flushes already cached items and clears hash for items that become expired.
        /// </summary>
        public void Flush()
        {
            // Each item file on disk is deserialized, so the work scales with folder contents, not
            // with the LRU list.
            lock (_SyncLock)
            {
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
            string urlHash = Utils.GetUrlHash(url);
            // First search in LRU
            if (_LRU != null && _LRU.Count > 0)
            {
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
                string fileName = Path.Combine(_CachedDataFolder, (string)_EntityIDs[urlHash]);
                // Check if cached entity file exists in the folder
                if (File.Exists(fileName))
                {
                    // Now try to load this entity file
                    CacheItem item = CacheItem.Deserialize(fileName);
                    // A null result means the file could not be read as an item. Its mapping and
                    // file are dropped below.
                    if (item != null)
                    {
                        if (StoreFileInCache(item, entityKey))
                        {
                            // Move item to most recently used
                            FileInfo fileInfo = new FileInfo(fileName);
                            // The file re-enters the buffer, so its length is added to the buffer
                            // total only, since the folder total already has it.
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
            // Do not store too small items
            if (item.DataLength < _CacheFolderMinimumCacheItemSize || item.DataLength > _CacheFolderMaximumCacheBufferSize) return;

            string callId;
            if (entityKey != null)
            {
                // The first store for an entity creates its random 16-letter call ID, and later
                // items reuse it, so one removal invalidates them all together.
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
            // Totals change only for a new LRU entry, so re-storing an item does not count its
            // size twice.
            bool isNew = _LRU.InsertItem(item, recentUse);
            if (isNew)
            {
                // Remove-then-Add replaces an existing mapping, because Hashtable.Add throws on a
                // duplicate key.
                if (_EntityIDs.ContainsKey(item.UrlHash))
                {
                    _EntityIDs.Remove(item.UrlHash);
                }
                _EntityIDs.Add(item.UrlHash, item.CacheFilename);
                string fileName = Path.Combine(_CachedDataFolder, item.CacheFilename);
                FileInfo fileInfo = new FileInfo(fileName);
                _CacheFolderTotalCacheFolderSize += fileInfo.Length;
                _CacheFolderTotalCacheBufferSize += fileInfo.Length;
            }
            // The buffer is trimmed first. Folder trimming then deletes files, and the buffer size
            // of each deleted file that is still in the LRU list is subtracted too.
            if (_CacheFolderTotalCacheBufferSize > _CacheFolderMaximumCacheBufferSize)
            {
                CorrectCacheBuffer();
            }
            if (_CacheFolderTotalCacheFolderSize > _CacheFolderMaximumCacheFolderSize)
            {
                CorrectCacheFolder();
            }
        }

        /// <summary>
        /// Evicts cache item.
        /// </summary>
        /// <param name="item">Item to evict.</param>
        public void EvictItemFromCache(CacheItem item)
        {
            // Removal from the LRU list and deletion from the table are independent. An item may
            // be in either, both or neither.
            bool inLRU = _LRU.Remove(item);
            if (inLRU)
            {
                string fileName = Path.Combine(_CachedDataFolder, item.CacheFilename);
                FileInfo fileInfo = new FileInfo(fileName);
                // This evicts data from file buffer but does not remove the file from cache
                _CacheFolderTotalCacheBufferSize -= fileInfo.Length;
            }
            // The mapping is dropped even if the file is already missing, and the folder total
            // changes only when a file is actually deleted.
            if (_EntityIDs.ContainsKey(item.UrlHash))
            {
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
        /// Persists only the entity validity list to .CacheIndex. Item files are written elsewhere.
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
        /// Keys look like "&lt;EntityTypes name&gt;.&lt;id&gt;". A missing id is replaced with the
        /// literal "EntityKey", so all id-less entries of one type share a key.
        /// </summary>
        public static string GetCacheEntityKey(EntityTypes containerType, string id)
        {
            // This handles Photo's EXIF which has no id.
            if (string.IsNullOrEmpty(id)) id = "EntityKey";
            return string.Format("{0}.{1}", containerType.ToString(), id);
        }

        public void RemoveEntityValidity(EntityTypes containerType, string containerId)
        {
            // After removal, items stamped with the old call ID fail validation and are evicted on
            // their next lookup.
            string containerKey = GetCacheEntityKey(containerType, containerId);
            if (_EntityValidityList.Entities.ContainsKey(containerKey))
            {
                _EntityValidityList.Entities.Remove(containerKey);
            }
        }

        public void SetCacheFolderSize(long maximumSize)
        {
            // The lower bound is 100000 bytes for both the folder and buffer setters.
            if (maximumSize < 100000)
                throw new ArgumentOutOfRangeException(maximumSize.ToString(), "Cannot set _CacheFolderMaximumCacheFolderSize less than 100000");

            // Keeps buffer limit ≤ folder limit. For example, setting the folder to 200,000 while
            // the buffer limit is 10,000,000 drops the buffer limit to 200,000 and trims the
            // buffer.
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

            // Raising the buffer past the folder limit raises the folder limit too.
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
            // Only an increase triggers the scan, and the field must already hold the new value
            // for it.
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
                // Created before the folder check, so even a freshly created folder has an LRU
                // list.
                _LRU = new LRUList(cachingFolder);
                this._CachedDataFolder = cachingFolder;
                if (!Directory.Exists(_CachedDataFolder))
                {
                    Directory.CreateDirectory(_CachedDataFolder);
                    return;
                }
                // Load validity list
                string cacheIndexFileName = Path.Combine(_CachedDataFolder, _CacheIndexFileName);
                // Without .CacheIndex, the existing item files are neither loaded nor deleted, and
                // all totals remain zero.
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
                                    // Removes ".ObjCache" plus the separator (9 + 1 = 10
                                    // characters), then removes ".CacheItem.xml". For example,
                                    // ".ObjCache.f00.CacheItem.xml" gives "f00".
                                    cacheKey = fileName.Remove(0, Utils.CacheFilePrefix.Length + 1);
                                    cacheKey = cacheKey.Replace(Utils.CacheFileSuffix, null);
                                }
                                catch
                                {
                                    cacheKey = null;
                                }
                                if (cacheKey != null && File.Exists(filename))
                                {
                                    // On a repeated key the current file is deleted and the first
                                    // mapping removed, leaving that key untracked.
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
                                        // Only the folder total grows here. Nothing is loaded into
                                        // the buffer at startup.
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
                // Enforces the limits on the loaded state.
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
                // Drops buffer entries from the front of the LRU list. Files and table mappings
                // are kept.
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
                // Folder eviction follows Hashtable enumeration order, which has no relation to
                // recency.
                IDictionaryEnumerator enumerator = _EntityIDs.GetEnumerator();
                // This array list stores all url hashes of files that were deleted
                ArrayList urlHashes = new ArrayList();
                // Reset the enumerator first.
                enumerator.Reset();
                // The first MoveNext places the enumerator on an entry before Key and Value are
                // read.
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
                    // Keys are removed only after the loop, because modifying the Hashtable while
                    // enumerating would invalidate the enumerator.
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
                // Scans every entry and deletes each file whose length is below the minimum.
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
            // With no entity key, any existing item is accepted regardless of its expiration.
            if (string.IsNullOrEmpty(entityKey))
                return true;

            // An unknown entity yields a null call ID, which matches only items that have none.
            CallDetails details = _EntityValidityList.Entities[entityKey];
            string callID = details == null ? null : details.CallID;

            // To pass, the call ID must match and the item must either have an unlimited TTL or
            // not be past its ExpirationDate.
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

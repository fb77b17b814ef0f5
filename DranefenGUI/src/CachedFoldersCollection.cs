/*
 * Keeps FolderData for each path and pattern set, both in memory and as serialized files in a
 * cache folder. GetFolder checks that the directory exists. It reuses the in-memory entry or loads
 * the file, and rebuilds when the stored LastSavedWriteTime differs from the directory's
 * LastWriteTime. A rebuild runs outside the main lock, holding only the key object's lock, and
 * then takes the main lock again to replace the file and the entry. Keys are shared by hash so
 * that equal requests lock the same object. Done writes back modified entries, and ClearRedundant
 * drops entries whose directories are gone.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Xml.Serialization;

namespace Dranefen.GUI
{
    public class CachedFoldersCollection
    {
        #region Fields

        private string _cacheFolder;

        private XmlSerializer _serializer = new XmlSerializer(typeof(FolderData));
        /// <summary>
        /// Guards both dictionaries and the cache files.
        /// </summary>
        private object _threadBlocker = new object();
        private Dictionary<FolderKey, FolderData> _cachedFolders = new Dictionary<FolderKey, FolderData>();
        /// <summary>
        /// Maps a hash to the first key instance seen with that hash, so equal requests share one
        /// key object to lock on.
        /// </summary>
        private Dictionary<int, FolderKey> _foldersKeys = new Dictionary<int, FolderKey>();
        #endregion

        #region Construction

        public CachedFoldersCollection(string cacheFolder)
        {
            _cacheFolder = cacheFolder;
        }

        #endregion

        #region Methods

        private FolderData _rebuildFolderData(string path, string[] patterns, FolderKey key, string cachedFile, FolderData data)
        {
            data = GetCachedFolder(path, patterns);
            _removeFolderByCache(key, cachedFile);
            data.Serialize(cachedFile);
            _addCachedFolder(key, data);
            return data;
        }

        private void _removeFolderByCache(FolderKey key)
        {
            _removeFolderByCache(key, Path.Combine(_cacheFolder, key.GetFileName()));
        }

        /// <summary>
        /// The file is deleted only when the key is in memory. Removing the shared key means the
        /// next request creates a new key instance.
        /// </summary>
        private void _removeFolderByCache(FolderKey key, string cachedFile)
        {
            if (_cachedFolders.ContainsKey(key))
            {
                _cachedFolders.Remove(key);
                _foldersKeys.Remove(key.GetHashCode());
                if (File.Exists(cachedFile))
                    File.Delete(cachedFile);
            }
        }

        private void _addCachedFolder(FolderKey key, FolderData data)
        {
            // An existing entry is kept, and the new data is ignored.
            if (!_cachedFolders.ContainsKey(key))
                _cachedFolders.Add(key, data);
        }

        internal FolderData GetFolder(string path, string[] patterns)
        {
            // Set once the main lock has been released by hand in the rebuild path, so the finally
            // block does not exit it a second time.
            bool threadLockKept = false;
            FolderData folder = null;

            try
            {
                Monitor.Enter(_threadBlocker);
                
                FolderKey key = _getFolderKey(path, patterns);
                string cachedFile = Path.Combine(_cacheFolder, key.GetFileName());
                DirectoryInfo dir = new DirectoryInfo(path);
                // A missing directory drops its cache entry and file, and the method returns null.
                if (!dir.Exists)
                {
                    _removeFolderByCache(key, cachedFile);
                    return null;
                }
                bool buildCache = false;
                if (_cachedFolders.ContainsKey(key))
                {
                    folder = _cachedFolders[key];
                    // Any difference in the timestamp, earlier or later, causes a rebuild.
                    if (folder.LastSavedWriteTime != dir.LastWriteTime)
                    {
                        buildCache = true;
                    }
                }
                else
                {
                    // A missing or unreadable cache file throws here and leads to a rebuild.
                    try
                    {
                        folder = FolderData.Deserialize(cachedFile, key, GetSerializer());
                        if (folder.LastSavedWriteTime != dir.LastWriteTime)
                        {
                            buildCache = true;
                        }
                        else
                            _addCachedFolder(key, folder);
                    }
                    catch
                    {
                        buildCache = true;
                    }
                }
                if (buildCache)
                {
                    //Proceed caching with thread-unlocked (in purpose to don't stop reading)
                    Monitor.Exit(_threadBlocker);
                    // Other callers can read the cache during the rebuild. Rebuilds of the same
                    // key wait for each other through lock(key).
                    threadLockKept = true;
                    lock (key)
                    {
                        folder = GetCachedFolder(path, patterns);
                    }

                    // Retakes the main lock to replace the file and the entry together.
                    lock (_threadBlocker)
                    {
                        _removeFolderByCache(key, cachedFile);
                        folder.Serialize(cachedFile);
                        _addCachedFolder(key, folder);
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                try
                {
                    // The try/catch ignores an exception if the lock is not held.
                    if (!threadLockKept)
                        Monitor.Exit(_threadBlocker);
                }
                catch
                {
                }
            }
            // Exceptions are swallowed, so the result can be null or the data read before the
            // failure.
            return folder;
        }

        /// <summary>
        /// Equal path and pattern sets must hash the same for the cached instance to be reused.
        /// Keys that share a hash share one entry.
        /// </summary>
        private FolderKey _getFolderKey(string path, string[] patterns)
        {
            FolderKey key = null;
            key = new FolderKey(path, patterns);
            int hash = key.GetHashCode();
            if (_foldersKeys.ContainsKey(hash))
                key = _foldersKeys[hash];
            else
            {
                // Unique key found. Cache its value
                _foldersKeys.Add(hash, key);
            }
            return key;
        }

        /// <summary>
        /// Override point for building fresh folder data; it is called under the key's lock.
        /// </summary>
        protected virtual FolderData GetCachedFolder(string path, string[] patterns)
        {
            return new FolderData(path, patterns);
        }

        protected virtual XmlSerializer GetSerializer()
        {
            return _serializer;
        }

        /// <summary>
        /// Holds the main lock and each key's lock, so it waits for a rebuild of the same key that
        /// is in progress. Only entries flagged Modified are written.
        /// </summary>
        internal void Done()
        {
            lock (_threadBlocker)
            {
                foreach (KeyValuePair<FolderKey, FolderData> item in _cachedFolders)
                {
                    if (item.Key != null)
                        lock (item.Key)
                        {
                            if (item.Value.Modified)
                            {
                                string fileName = Path.Combine(_cacheFolder, item.Key.GetFileName());
                                item.Value.Serialize(fileName);
                            }
                        }
                }
            }
        }

        /// <summary>
        /// Keys are collected first and removed afterwards, because removing items while
        /// enumerating the dictionary would throw.
        /// </summary>
        internal void ClearRedundant()
        {
            lock (_threadBlocker)
            {
                List<FolderKey> map = new List<FolderKey>();
                foreach (KeyValuePair<FolderKey, FolderData> item in _cachedFolders)
                {
                    if (item.Key != null)
                        lock (item.Key)
                        {
                            DirectoryInfo di = new DirectoryInfo(item.Key.Path);
                            if (!di.Exists)
                                map.Add(item.Key);
                        }
                }
                foreach (FolderKey key in map)
                    _removeFolderByCache(key);
            }
        }

        #endregion
    }
}

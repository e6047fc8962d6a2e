/*
 * Base dictionary that puts an optional read cache and an optional write cache in front of a
 * backing store, which subclasses supply through the Storage methods. Reads check the read cache,
 * then the write cache, then storage, and copy storage hits into the read cache. Writes go to the
 * write cache when there is one and otherwise straight to storage. Flush sends pending writes to
 * storage in one batch; Count and Dispose call it, and it also runs when CacheNeedsFlush finds a
 * cache too large. Subclasses turn the caches on by setting ReadCache and WriteCache, and a null
 * cache switches that layer off.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;

namespace GenericHelpers.Collections
{
    public abstract partial class CachedDictionary<TKey, TValue> : IDisposable, IDictionary<TKey, TValue>, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The delegate is copied to a local first, so a handler removed between the null check and
        /// the call cannot cause a null reference.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        private int maxCacheEntries = -1;
        /// <summary>
        /// CacheNeedsFlush applies this one limit to both caches; zero or less, including the
        /// default -1, turns the entry limit off.
        /// </summary>
        public int MaxWriteCacheEntries
        {
            get { return maxCacheEntries; }
            set { maxCacheEntries = value; }
        }

        private int minFreeMemory = -1;
        /// <summary>
        /// This is compared with the available-megabytes counter; 0 turns the memory check off.
        /// </summary>
        public int MinFreeMemory
        {
            get { return minFreeMemory; }
            set { minFreeMemory = value; }
        }

        private bool writeCacheIsValid = true;
        /// <summary>
        /// When false, TryGetValue flushes the write cache and reads from storage instead of the
        /// write cache.
        /// </summary>
        protected bool WriteCacheIsValid
        {
            get { return writeCacheIsValid; }
            set { writeCacheIsValid = value; }
        }

        private IDictionary<TKey, TValue> readCache;
        protected IDictionary<TKey, TValue> ReadCache
        {
            get { return readCache; }
            set { readCache = value; }
        }

        private IDictionary<TKey, TValue> writeCache;
        /// <summary>
        /// Holds written values not yet stored, with the last write per key winning.
        /// </summary>
        protected IDictionary<TKey, TValue> WriteCache
        {
            get { return writeCache; }
            set { writeCache = value; }
        }

        /// <summary>
        /// Unlike TryGetValue, this checks the write cache even when WriteCacheIsValid is false and
        /// does not copy a storage hit into the read cache.
        /// </summary>
        public bool ContainsKey(TKey key)
        {
            if (readCache != null && readCache.ContainsKey(key))
                return true;
            if (writeCache != null && writeCache.ContainsKey(key))
                return true;

            TValue value;
            return StorageTryGetValue(key, out value);
        }

        /// <summary>
        /// After the same cache checks, any positive StorageCountCache result counts as present,
        /// and no value is fetched.
        /// </summary>
        public bool ContainsKeyFast(TKey key)
        {
            if (readCache != null && readCache.ContainsKey(key))
                return true;
            if (writeCache != null && writeCache.ContainsKey(key))
                return true;

            return this.StorageCountCache(key) > 0;
        }

        /// <summary>
        /// Returns false with value left at default when no layer has the key; on a storage hit the
        /// whole read cache may be cleared first, and the value is then cached for the next lookup.
        /// </summary>
        public bool TryGetValue(TKey key, out TValue value)
        {
            if (readCache != null)
            {
                // return from Readcache?
                if (readCache.TryGetValue(key, out value))
                {
                    return true;
                }
            }

            // A pending write is found here before storage, which has not received it yet.
            if (writeCache != null)
            {
                // return from Writecache?
                if (writeCacheIsValid)
                {
                    if (writeCache.TryGetValue(key, out value))
                    {
                        return true;
                    }
                }
                else
                {
                    // Flush to Filesystem
                    this.Flush();
                }
            }

            // open from Storage
            if (this.StorageTryGetValue(key, out value))
            {
                // do we need space in the ReadCache?
                this.AutoClearReadCache();
                // put in ReadCache
                if (readCache != null)
                    readCache[key] = value;

                return true;
            }

            return false;
        }

        public virtual TValue this[TKey key]
        {
            get
            {
                TValue value;
                if (this.TryGetValue(key, out value))
                {
                    return value;
                }
                else
                {
                    // A key missing from every layer raises ArgumentOutOfRangeException instead of
                    // returning a default value.
                    throw new ArgumentOutOfRangeException("key");
                }
            }
            set
            {
                // The read cache is checked before the write cache, so dropping the old copy here
                // keeps lookups from returning it.
                if (readCache != null)
                    readCache.Remove(key);

                if (writeCache != null)
                {
                    // Overwrites any pending value; nothing reaches storage until a flush.
                    writeCache[key] = value;
                    // This can flush everything pending; for example, with a limit of 1000, the
                    // 1001st distinct pending key causes a flush.
                    AutoFlushWriteCache();
                }
                else
                {
                    StorageUpdate(key, value);
                }
                OnPropertyChanged("Items");
            }
        }

        public void Clear()
        {
            // Pending writes are dropped, not flushed, so nothing written before Clear reaches
            // storage afterwards.
            if (this.writeCache != null)
                this.writeCache.Clear();

            if (this.readCache != null)
                this.readCache.Clear();

            this.StorageClear();
        }

        public void Add(TKey key, TValue value)
        {
            // This goes through the indexer, so adding an existing key overwrites it instead of
            // throwing.
            this[key] = value;
        }

        public ICollection<TKey> Keys
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        public bool Remove(TKey key)
        {
            // Each cache's Remove call sits left of ||, so it runs even when returnValue is
            // already true; the result is true if any layer held the key.
            bool returnValue = StorageRemove(key);
            if (writeCache != null)
                returnValue = writeCache.Remove(key) || returnValue;

            if (readCache != null)
                returnValue = readCache.Remove(key) || returnValue;

            return returnValue;
        }

        public ICollection<TValue> Values
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        public void Add(KeyValuePair<TKey, TValue> item)
        {
            this[item.Key] = item.Value;
        }

        public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public int Count
        {
            get
            {
                // Flushing first makes pending writes part of the stored count.
                this.Flush();
                return StorageCount();
            }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool Remove(KeyValuePair<TKey, TValue> item)
        {
            if (!Contains(item))
                return false;

            return Remove(item.Key);
        }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #region StorageAccess

        /// <summary>
        /// On cache misses this serves lookups; the single-pair StorageUpdate takes writes when
        /// there is no write cache, and the batch overload receives the write cache on Flush.
        /// </summary>
        protected abstract bool StorageTryGetValue(TKey key, out TValue value);

        protected abstract void StorageUpdate(TKey key, TValue value);

        protected abstract void StorageUpdate(IEnumerable<KeyValuePair<TKey, TValue>> values);

        protected abstract void StorageClear();

        protected abstract bool StorageRemove(TKey key);

        protected abstract int StorageCount();

        protected abstract int StorageCountCache(TKey key);

        #endregion

        public void Dispose()
        {
            // Disposal does nothing but flush pending writes.
            Flush();
        }

        public void Flush()
        {
            if (writeCache == null || writeCache.Count == 0)
                return;

            // The write cache itself is passed as the batch, so it may only be cleared after
            // StorageUpdate returns.
            this.StorageUpdate(writeCache);

            writeCache.Clear();
        }

        protected bool CacheNeedsFlush(IDictionary<TKey, TValue> cache)
        {
            if (cache == null)
                return false;

            if (this.maxCacheEntries > 0 && cache.Count > this.maxCacheEntries)
                return true;

            if (this.minFreeMemory == 0)
                return false;

            // werte alle 100000 für writeCache und bei readCache ist man der Aussage "es wird gerade gelesen" 
            // schon näher, die Summe wächst auch stärker als bei writeCache.
            if (cache.Count % 100000 != 0)
                return false;

            // The counter is read only when the count is an exact multiple of 100000, such as 0 or
            // 200000; at 200000 entries with minFreeMemory 512, fewer than 512 available megabytes
            // returns true.
            if (FreeMemoryCounter != null && FreeMemoryCounter.RawValue < this.minFreeMemory)
                return true;

            return false;
        }

        /// <summary>
        /// One counter is shared by all instances and is created when the type is initialized.
        /// </summary>
        private static readonly PerformanceCounter FreeMemoryCounter =
            new PerformanceCounter("Memory", "Available MBytes");

        protected void AutoFlushWriteCache()
        {
            if (CacheNeedsFlush(writeCache))
            {
                this.Flush();
            }
        }

        protected void AutoClearReadCache()
        {
            if (CacheNeedsFlush(readCache))
            {
                // The read cache is emptied completely rather than entry by entry.
                readCache.Clear();
            }
        }
    }
}

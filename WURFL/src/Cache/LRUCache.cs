using System.Collections.Generic;

namespace WURFL.Cache {
    /// <summary>
    /// <para>
    /// ICache implementation that has defined limits on size. 
    /// </para>
    /// 
    /// <para> 
    /// Entries are kept in most-recently-used order in <code>
    /// firstCacheEntries</code>. When LRUCache has a cache hit during a
    /// call to <code>getDeviceIdFromUA</code>, the entry is moved to the
    /// front of the list. <code>putDeviceId</code> puts new items at the
    /// front of <code>firstCacheEntries</code>. 
    /// </para>
    /// <para>
    /// When the number of entries exceeds the maximum size, the least
    /// recently used entry is discarded. 
    /// </para>
    /// <para>
    /// Default cache size is 10,000 entries. 
    /// </para>
    /// </summary>
    internal class LRUCache<TK, TV> : ICache<TK, TV> {
        /// <summary>
        /// Used by the parameterless constructor. There is no check on the size passed to the other
        /// constructor; with 0 or less, every put evicts the entry it has just added.
        /// </summary>
        private const int MaxSizeUA = 10000;
        private readonly int _maxSizeUA;
        private readonly LinkedList<CacheEntry> _firstCacheEntries;
        private readonly IDictionary<TK, LinkedListNode<CacheEntry>> _keyToCacheEntryFirst;
        private readonly object _mutex;

        /// <summary>
        /// Constructor for the default cache sizes. 
        /// </summary>
        public LRUCache() : this(MaxSizeUA) { }
        /// <summary>
        ///  Builds the cache with a particular maximum size. 
        /// </summary>
        /// <param name="maxSizeUA">Maximum size of the Cache</param>
        public LRUCache(int maxSizeUA) {
            // Eviction runs only inside PutDeviceId, once per put, so the count exceeds this by at
            // most one and only for the span of that call.
            _maxSizeUA = maxSizeUA;
            _firstCacheEntries = new LinkedList<CacheEntry>();
            _keyToCacheEntryFirst = new Dictionary<TK, LinkedListNode<CacheEntry>>();
            // Locking on this means outside code that locks the same cache instance contends with
            // these methods.
            _mutex = this;
        }

        /// <summary>
        /// look up a cached value based on its user agent. 
        /// <para>
        /// This method affects cache contents: a cache hit moves the
        /// entry to the front of 'firstCacheEntries', marking it as the
        /// most recently used. 
        /// </para>
        /// </summary>
        /// <param name="key">User agent</param> 
        /// <returns>
        /// the cached value if we have it, the default value if we don't
        /// </returns>
        public TV GetDeviceIdFromUA(TK key) {
            TV returnedValue;
            lock (_mutex) {
                LinkedListNode<CacheEntry> ret = null;
                if (!_keyToCacheEntryFirst.TryGetValue(key, out ret)) {
                    // A miss returns default(TV), so a stored default value can't be told apart
                    // from a miss.
                    returnedValue = default(TV);
                } else {
                    // Moving the existing node, rather than allocating a new one, keeps the
                    // dictionary's reference to it valid.
                    _firstCacheEntries.Remove(ret);
                    _firstCacheEntries.AddFirst(ret);
                    returnedValue = ret.Value.CacheValue;
                }
            }
            return returnedValue;
        }
        /// <summary>
        /// add a new device to the results of the database lookup to our
        /// cache 
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void PutDeviceId(TK key, TV value) {
            lock (_mutex) {
                LinkedListNode<CacheEntry> newNode = new LinkedListNode<CacheEntry>(new CacheEntry(key, value));
                _firstCacheEntries.AddFirst(newNode);
                // Dictionary.Add throws on a duplicate key. The node is already linked at the
                // front by then, so the list and the map disagree afterwards.
                _keyToCacheEntryFirst.Add(key, newNode);
                // Evict after inserting. With a max of 2 and entries B, A, putting C gives C, B,
                // A, and A is then dropped from both the map and the list.
                if (_firstCacheEntries.Count > _maxSizeUA) {
                    // The map entry must be removed before RemoveLast, while Last still points at
                    // the entry being evicted.
                    _keyToCacheEntryFirst.Remove(_firstCacheEntries.Last.Value.CacheKey);
                    _firstCacheEntries.RemoveLast();
                }
            }
        }

        /// <summary>
        /// Empty all cache elements.
        /// </summary>
        public void Clear() {
            lock (_mutex) {
                _keyToCacheEntryFirst.Clear();
                _firstCacheEntries.Clear();
            }
        }

        /// <summary>
        /// Keeps the key with its value so that eviction can find the dictionary entry from the
        /// list tail.
        /// </summary>
        private class CacheEntry {
            internal readonly TK CacheKey;
            internal readonly TV CacheValue;
            internal CacheEntry(TK k, TV v) {
                CacheKey = k;
                CacheValue = v;
            }
        }
    }
}

/*
 * Stores values by key behind one lock, and Get fills a missing key by calling OnMissing for that
 * miss and keeping the result; without OnMissing a miss throws KeyNotFoundException. Every
 * dictionary access except Count takes the lock, and enumeration walks a copy, so the cache may
 * change while it is being walked.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace CalvaVo.FieldSoftware.Collections
{
    /// <summary>
    /// A keyed store that creates a missing entry with OnMissing on the first Get and keeps it.
    /// </summary>
    public class Cache<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>
    {
        private readonly Dictionary<TKey, TValue> values = new Dictionary<TKey, TValue>();
        /// <summary>
        /// Guards values; OnMissing runs with it released.
        /// </summary>
        private readonly object syncRoot = new object();

        public Cache()
        {
        }

        public Cache(Func<TKey, TValue> onMissing)
        {
            OnMissing = onMissing;
        }

        public Func<TKey, TValue> OnMissing { get; set; }

        public int Count
        {
            // Read without taking the lock.
            get { return values.Count; }
        }

        public TValue this[TKey key]
        {
            get { return Get(key); }
            set { Set(key, value); }
        }

        public TValue Get(TKey key)
        {
            TValue value;
            lock (syncRoot)
            {
                if (values.TryGetValue(key, out value))
                {
                    return value;
                }
            }

            if (OnMissing == null)
            {
                throw new KeyNotFoundException(Convert.ToString(key));
            }

            // Created outside the lock, so OnMissing may itself read the cache.
            value = OnMissing(key);
            // Two threads missing the same key may both call OnMissing; whichever stores first
            // wins, and the later caller gets that stored value while its own is dropped.
            lock (syncRoot)
            {
                TValue existing;
                if (values.TryGetValue(key, out existing))
                {
                    return existing;
                }
                values[key] = value;
            }
            return value;
        }

        public void Set(TKey key, TValue value)
        {
            lock (syncRoot)
            {
                // Overwrites any value, including one OnMissing created.
                values[key] = value;
            }
        }

        public bool ContainsEntry(TKey key)
        {
            lock (syncRoot)
            {
                return values.ContainsKey(key);
            }
        }

        public void Remove(TKey key)
        {
            lock (syncRoot)
            {
                values.Remove(key);
            }
        }

        public void Clear()
        {
            lock (syncRoot)
            {
                values.Clear();
            }
        }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            lock (syncRoot)
            {
                // The copy is taken under the lock, so the enumerator never sees a change made
                // afterwards.
                return new List<KeyValuePair<TKey, TValue>>(values).GetEnumerator();
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}

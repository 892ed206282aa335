/*
 * Keeps one list of values per key, created by the first AddValue for that key and dropped by
 * RemoveValue once it empties.
 */
using System.Collections.Generic;

namespace CalvaVo.FieldSoftware.Collections
{
    /// <summary>
    /// Maps each key to a list of values; a key with no values reads as an empty list.
    /// </summary>
    public class MultiDictionary<TKey, TValue>
    {
        private readonly Dictionary<TKey, List<TValue>> values = new Dictionary<TKey, List<TValue>>();

        public ICollection<TKey> Keys
        {
            get { return values.Keys; }
        }

        public IList<TValue> this[TKey key]
        {
            get
            {
                List<TValue> list;
                // A known key returns its stored list, so changes made through it persist; an
                // unknown key gets a new unsaved list, and anything added to it is lost.
                return values.TryGetValue(key, out list) ? list : new List<TValue>();
            }
        }

        public void AddValue(TKey key, TValue value)
        {
            List<TValue> list;
            if (!values.TryGetValue(key, out list))
            {
                values[key] = list = new List<TValue>();
            }
            list.Add(value);
        }

        public bool RemoveValue(TKey key, TValue value)
        {
            List<TValue> list;
            // Removes only the first equal value in the key's list.
            if (!values.TryGetValue(key, out list) || !list.Remove(value))
            {
                return false;
            }
            if (list.Count == 0)
            {
                values.Remove(key);
            }
            return true;
        }
    }
}

using System;
using System.Collections.Generic;

namespace CalvaVo.FieldSoftware.Collections
{
    /// <summary>
    /// A dictionary whose indexer answers a missing key with OnMissing(key) instead of throwing.
    /// The answer is not stored, so reading never adds entries.
    /// </summary>
    public class LazyDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IDictionary<TKey, TValue>
    {
        public LazyDictionary()
        {
        }

        public LazyDictionary(Func<TKey, TValue> onMissing)
        {
            OnMissing = onMissing;
        }

        public Func<TKey, TValue> OnMissing { get; set; }

        public new TValue this[TKey key]
        {
            get
            {
                TValue value;
                if (!ReferenceEquals(key, null) && TryGetValue(key, out value))
                {
                    return value;
                }

                if (OnMissing == null)
                {
                    throw new KeyNotFoundException(Convert.ToString(key));
                }

                return OnMissing(key);
            }

            set
            {
                base[key] = value;
            }
        }

        /// <summary>
        /// The lazy lookup also through IDictionary (e.g. a device settings entry), where the
        /// hiding indexer above would not be called.
        /// </summary>
        TValue IDictionary<TKey, TValue>.this[TKey key]
        {
            get { return this[key]; }
            set { this[key] = value; }
        }
    }
}

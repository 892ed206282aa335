/*
 * Wraps its own copy of the given items in a List, to which the list operations forward. Reading
 * an index outside 0..Count-1, negative ones included, returns OnMissing(index) when it is set and
 * throws ArgumentOutOfRangeException otherwise.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace CalvaVo.FieldSoftware.Collections
{
    /// <summary>
    /// A list whose indexer answers an index beyond its end with OnMissing(index) instead of
    /// throwing, also when read through IList. The answer is not stored, so reading never adds items.
    /// </summary>
    public class MissingList<T> : IList<T>
    {
        private readonly List<T> items;

        public MissingList(Func<int, T> onMissing)
            : this(onMissing, new T[0])
        {
        }

        public MissingList(Func<int, T> onMissing, IEnumerable<T> items)
        {
            // Copies the items, so later changes to the source sequence do not reach this list.
            this.items = new List<T>(items);
            OnMissing = onMissing;
        }

        public Func<int, T> OnMissing { get; set; }

        public T this[int index]
        {
            get
            {
                // Example: with two items, [1] reads the second item while [5] and [-1] go to
                // OnMissing, and Count stays 2.
                if (index >= 0 && index < items.Count)
                {
                    return items[index];
                }

                if (OnMissing == null)
                {
                    throw new ArgumentOutOfRangeException("index");
                }

                return OnMissing(index);
            }

            set
            {
                // The setter has no fallback: writing outside the stored range throws from the
                // inner list.
                items[index] = value;
            }
        }

        /// <summary>
        /// Counts stored items only.
        /// </summary>
        public int Count
        {
            get { return items.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// IndexOf, Contains and enumeration see only stored items, never values OnMissing would
        /// give.
        /// </summary>
        public int IndexOf(T item)
        {
            return items.IndexOf(item);
        }

        public void Insert(int index, T item)
        {
            items.Insert(index, item);
        }

        public void RemoveAt(int index)
        {
            items.RemoveAt(index);
        }

        public void Add(T item)
        {
            items.Add(item);
        }

        public void Clear()
        {
            items.Clear();
        }

        public bool Contains(T item)
        {
            return items.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            items.CopyTo(array, arrayIndex);
        }

        public bool Remove(T item)
        {
            return items.Remove(item);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}

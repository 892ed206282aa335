/*
 * Sequence helpers: ForEach runs an action on each item in enumeration order, and SequenceEndsWith
 * tells whether one sequence ends with all the items of another, comparing from the back.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace System.Collections.Generic
{
    public static class IEnumerableExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> enumerable, Action<T> action)
        {
            foreach (var current in enumerable)
                action(current);
        }

        public static bool SequenceEndsWith<TSource>(this IEnumerable<TSource> first, IEnumerable<TSource> second)
        {
            return first.SequenceEndsWith(second, null);
        }

        public static bool SequenceEndsWith<TSource>(this IEnumerable<TSource> first, IEnumerable<TSource> second, IEqualityComparer<TSource> comparer)
        {
            // A null comparer falls back to default equality, which the two-argument overload
            // relies on.
            if (comparer == null) comparer = EqualityComparer<TSource>.Default;

            if (first == null) throw new ArgumentNullException("first");
            if (second == null) throw new ArgumentNullException("second");

            // Both sequences are reversed and walked together. For first {1,2,3} and second {2,3},
            // 3 matches 3, then 2 matches 2, and second runs out, giving true. For second
            // {0,1,2,3}, first runs out first, giving false. An empty second is always true.
            using (var secondEnumerator = second.Reverse().GetEnumerator())
            using (var firstEnumerator = first.Reverse().GetEnumerator())
                while (secondEnumerator.MoveNext())
                    if (!firstEnumerator.MoveNext() || !comparer.Equals(secondEnumerator.Current, firstEnumerator.Current))
                        return false;

            return true;
        }
    }
}

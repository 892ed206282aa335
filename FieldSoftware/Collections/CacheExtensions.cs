/*
 * Typed helpers over Cache. For CacheKey-keyed caches, each call builds a CacheKey from the type
 * argument and an entry name, using "DEFAULT" when no name is given, so one cache holds one entry
 * per type and name. Another helper gets or creates a named entry in a string-keyed cache.
 */
using System;

namespace CalvaVo.FieldSoftware.Collections
{
    public static class CacheExtensions
    {
        public static bool ContainsEntry<T>(this Cache<CacheKey, object> cache) { return cache.ContainsEntry(new CacheKey(typeof(T), "DEFAULT")); }
        public static bool ContainsEntry<T>(this Cache<CacheKey, object> cache, string name) { return cache.ContainsEntry(new CacheKey(typeof(T), name)); }

        /// <summary>
        /// A hit is converted with as, so a stored value of another type comes back as null; a miss
        /// calls creator once and stores its result.
        /// </summary>
        public static T Get<T, K>(this Cache<string, K> cache, string entryName, Func<T> creator) where T : class, K
        {
            T result = null;

            if (cache.ContainsEntry(entryName))
                result = (object)cache.Get(entryName) as T;
            else
            {
                result = creator();
                cache.Set(entryName, result);
            }

            return result;
        }

        public static T Get<T>(this Cache<CacheKey, object> cache) { return cache.Get<T>("DEFAULT"); }
        /// <summary>
        /// Direct cast, so a stored value of another type throws InvalidCastException.
        /// </summary>
        public static T Get<T>(this Cache<CacheKey, object> cache, string entryName) { return (T)cache.Get(new CacheKey(typeof(T), entryName)); }

        public static void Remove<T>(this Cache<CacheKey, object> cache) { cache.Remove<T>("DEFAULT"); }
        public static void Remove<T>(this Cache<CacheKey, object> cache, string name) { cache.Remove(new CacheKey(typeof(T), name)); }

        [Obsolete]
        public static void Set<TValue>(this Cache<Type, object> cache, TValue value)
        {
            // The key is the static type TValue, so a derived object passed through a base-typed
            // variable is stored under the base type.
            cache.Set(typeof(TValue), value);
        }

        public static void Set<T>(this Cache<CacheKey, object> cache, T value) { cache.Set<T>("DEFAULT", value); }
        public static void Set<T>(this Cache<CacheKey, object> cache, string entryName, T value) { cache.Set(new CacheKey(typeof(T), entryName), value); }
    }
}

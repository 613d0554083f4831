/*
 * Dictionary helpers: Get and Set treat a null key as a no-op instead of an exception, and CopyTo
 * appends one ordered dictionary to another.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Sitecore.Diagnostics;

namespace Sitecore.Utils
{
    internal static class DictionaryExtensions
    {
        public static void CopyTo(this IOrderedDictionary source, IOrderedDictionary target)
        {
            Assert.ArgumentNotNull(source, "source");
            Assert.ArgumentNotNull(target, "target");

            // Entries are added in the source's enumeration order; a key already in target makes
            // Add throw, leaving the earlier entries copied.
            source.OfType<DictionaryEntry>().ForEach(v => target.Add(v.Key, v.Value));
        }

        public static V Get<K, V>(this IDictionary<K, V> collection, K key)
           where K : class
           where V : class
        {
            Assert.ArgumentNotNull(collection, "collection");

            // A missing key and a stored null both come back as null.
            return key != null && collection.ContainsKey(key) ? collection[key] : null;
        }

        public static void Set<K, V>(this IDictionary<K, V> collection, K key, V value)
            where K : class
            where V : class
        {
            Assert.ArgumentNotNull(collection, "collection");

            // A null key is silently ignored; an existing key is overwritten rather than rejected.
            if (key != null)
            {
                if (collection.ContainsKey(key))
                {
                    collection[key] = value;
                }
                else
                {
                    collection.Add(key, value);
                }
            }
        }
    }
}

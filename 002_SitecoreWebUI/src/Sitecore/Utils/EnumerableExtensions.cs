/*
 * LINQ-style helpers over IEnumerable<T>, most of them asserting a non-null source; the ForEach
 * overloads run eagerly while Compact and Prepend return deferred sequences.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Sitecore.Diagnostics;
using MoreLinq;

namespace Sitecore.Utils
{
    public static class EnumerableExtensions
    {
        public static IEnumerable<T> ForEach<T>(this IEnumerable<T> collection, Action<T> action)
        {
            Assert.ArgumentNotNull(collection, "collection");
            Assert.ArgumentNotNull(action, "action");

            // Passes each element to the action through an indexed ForEach that ignores the index;
            // the same collection is returned so calls can chain, and a lazy sequence would be
            // enumerated again by later use.
            collection.ForEach((t, i) => action(t));

            return collection;
        }

        public static void ForEach<T>(this IEnumerable<T> collection, Action<T, int> action)
        {
            Assert.ArgumentNotNull(collection, "collection");
            Assert.ArgumentNotNull(action, "action");

            var index = 0;
            foreach (var x in collection)
            {
                action(x, index++);
            }
        }

        public static int IndexOf<T>(this IEnumerable<T> collection, T obj)
        {
            Assert.ArgumentNotNull(collection, "collection");

            // Yields the zero-based position of the first element equal by object.Equals, or -1;
            // e.g. {"a","b","b"} searched for "b" gives 1.
            return collection.Select((t, i) => new { t, i })
                .Where(o => Equals(o.t, obj))
                .Select(o => o.i)
                .DefaultIfEmpty(-1)
                .First();
        }

        public static IEnumerable<T> Compact<T>(this IEnumerable<T> collection) where T : class
        {
            Assert.ArgumentNotNull(collection, "collection");

            return collection.Where(e => e != null);
        }

        public static IEnumerable<T> Prepend<T>(this IEnumerable<T> collection, T element) where T : class
        {
            Assert.ArgumentNotNull(collection, "collection");

            // The element comes first even when null, then the source, both deferred until
            // enumeration.
            return Enumerable.Repeat(element, 1).Concat(collection);
        }

        public static DataTable ConvertToDataTable<T>(this IEnumerable<T> source)
        {
            return source.ToDataTable();
        }
    }
}

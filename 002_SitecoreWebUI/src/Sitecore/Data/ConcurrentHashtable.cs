using System;
using System.Collections;
using Sitecore.Diagnostics;

namespace Sitecore.Data 
{
    /// <summary>
	/// Concurrent Hashtable
	/// </summary>
    internal class ConcurrentHashtable
    {
        /// <summary>
        /// The lock object for concurency
        /// </summary>
        private static readonly object LockObject = new object();

        /// <summary>
        /// The cached instances set
        /// </summary>
        private static readonly Hashtable CacheSet = new Hashtable();

        /// <summary>
        /// Gets the specified key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns>
        /// The cached value.
        /// </returns>
        public object Get(object key, Func<object> defaultValue)
        {
            Assert.ArgumentNotNull(key, "key");
            Assert.ArgumentNotNull(defaultValue, "defaultValue");
            // The table is static and shared by every instance, so equal keys collide across
            // callers.
            lock (CacheSet.SyncRoot)
            {
                if (CacheSet.Contains(key))
                {
                    return CacheSet[key];
                }
            }

            // On a miss, only one factory runs at a time, across all keys. The recheck stops a
            // second thread from calling Add twice, which would throw.
            lock (LockObject)
            {
                lock (CacheSet.SyncRoot)
                {
                    if (CacheSet.Contains(key))
                    {
                        return CacheSet[key];
                    }
                }

                // The factory runs outside SyncRoot so that readers are not blocked while it
                // works. A null result is cached as well.
                object result = defaultValue();
                lock (CacheSet.SyncRoot)
                {
                    CacheSet.Add(key, result);
                }

                return result;
            }
        }
    }
}

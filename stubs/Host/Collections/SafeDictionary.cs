// Stand-in for the CMS host's dictionary that answers a missing key with the default value.
using System.Collections.Generic;

namespace Sitecore.Collections
{
    public class SafeDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
        public new TValue this[TKey key]
        {
            get
            {
                TValue value;
                return key != null && TryGetValue(key, out value) ? value : default(TValue);
            }

            set { base[key] = value; }
        }
    }
}

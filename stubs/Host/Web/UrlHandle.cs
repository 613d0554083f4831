// Stand-in for the CMS host's URL handle: values too large or private for a URL are kept on the
// server under a handle, and the URL carries only the handle's id.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Sitecore.Text;

namespace Sitecore.Web
{
    public class UrlHandle
    {
        private static readonly ConcurrentDictionary<string, Dictionary<string, string>> Handles = new ConcurrentDictionary<string, Dictionary<string, string>>();
        private readonly Dictionary<string, string> values;

        public UrlHandle()
            : this(Guid.NewGuid().ToString("N"), new Dictionary<string, string>())
        {
        }

        private UrlHandle(string handle, Dictionary<string, string> values)
        {
            Handle = handle;
            this.values = values;
        }

        public string Handle { get; private set; }

        public IEnumerable<string> Keys
        {
            get { return values.Keys; }
        }

        public string this[string key]
        {
            get
            {
                string value;
                return values.TryGetValue(key, out value) ? value : null;
            }

            set { values[key] = value; }
        }

        public void Add(UrlString url, string handleName = "hdl")
        {
            Handles[Handle] = values;
            url[handleName] = Handle;
        }

        public static UrlHandle Get(UrlString url, string handleName, bool removeHandle)
        {
            string handle = url[handleName];
            Dictionary<string, string> values;
            if (string.IsNullOrEmpty(handle) || !(removeHandle ? Handles.TryRemove(handle, out values) : Handles.TryGetValue(handle, out values)))
                return null;
            return new UrlHandle(handle, values);
        }
    }
}

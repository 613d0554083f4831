// Stand-in for the CMS host's request context: values of the current request (or, outside a
// request, of the current thread).
using System;
using System.Web;
using Sitecore.Data.Items;

namespace Sitecore
{
    public static class Context
    {
        [ThreadStatic]
        private static System.Collections.Hashtable threadItems;

        private static System.Collections.IDictionary Items
        {
            get { return HttpContext.Current != null ? HttpContext.Current.Items : threadItems ?? (threadItems = new System.Collections.Hashtable()); }
        }

        public static Data.Database ContentDatabase
        {
            get { return Configuration.Factory.GetDatabase("master"); }
        }

        public static Item Item
        {
            get { return Items["sc_item"] as Item; }
            set { Items["sc_item"] = value; }
        }
    }
}

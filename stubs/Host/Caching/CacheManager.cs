// Stand-in for the CMS host's cache manager: the only caches are the databases' loaded content.
using Sitecore.Configuration;

namespace Sitecore.Caching
{
    public static class CacheManager
    {
        public static void ClearAllCaches()
        {
            Factory.ClearDatabaseCaches();
        }
    }
}

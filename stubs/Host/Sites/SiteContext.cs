// Stand-in for the CMS host's site context.
using Sitecore.Data;

namespace Sitecore.Sites
{
    public class SiteContext
    {
        public SiteContext(Database contentDatabase)
        {
            ContentDatabase = contentDatabase;
        }

        public Database ContentDatabase { get; private set; }
    }
}

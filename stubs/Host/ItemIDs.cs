// Stand-in for the IDs of the CMS host's standard items.
using Sitecore.Data;

namespace Sitecore
{
    public static class ItemIDs
    {
        /// <summary>
        /// The root item, "sitecore", of the content file.
        /// </summary>
        public static readonly ID RootID = new ID("{11111111-0000-0000-0000-000000000001}");
    }
}

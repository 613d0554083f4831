// Stand-in for the email module's item helpers over the content database.
using Sitecore.Data;
using Sitecore.Data.Items;
using Sitecore.Sites;

namespace Sitecore.Modules.EmailCampaign.Core
{
    public class ItemUtilExt
    {
        public static SiteContext GetContentSite()
        {
            return new SiteContext(Configuration.Factory.GetDatabase("master"));
        }

        public Item GetItem(ID id)
        {
            return GetContentSite().ContentDatabase.GetItem(id);
        }
    }
}

// Stand-in for the CMS host's campaign classification item.
using Sitecore.Data;

namespace Sitecore.Analytics.Data.Items
{
    public class CampaignClassificationItem
    {
        public static class FieldIDs
        {
            public static readonly ID Channel = new ID("{5C2A4A0E-6E62-4C0B-9D57-1E7B3A1C0C01}");
        }
    }
}

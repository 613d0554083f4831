// Stand-in for the email module's message, over its content item.
using Sitecore.Data;
using Sitecore.Data.Items;
using Sitecore.Modules.EmailCampaign.Core;

namespace Sitecore.Modules.EmailCampaign.Messages
{
    public class MessageItem
    {
        public MessageItem(Item item)
        {
            InnerItem = item;
        }

        public Item InnerItem { get; private set; }

        public ID ID
        {
            get { return InnerItem.ID; }
        }

        public string Name
        {
            get { return InnerItem.Name; }
        }

        public TargetAudience TargetAudience
        {
            get { return Factory.Instance.GetTargetAudienceRepository().GetTargetAudience(InnerItem["Target Audience"]); }
        }

        public RecipientManager RecipientManager
        {
            get { return new RecipientManager(InnerItem); }
        }

        public ID CampaignId
        {
            get
            {
                string campaign = InnerItem["Campaign"];
                return ID.IsID(campaign) ? new ID(campaign) : null;
            }
        }
    }
}

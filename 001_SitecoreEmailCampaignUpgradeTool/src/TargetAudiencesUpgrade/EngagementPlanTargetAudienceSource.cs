/*
 * Describes engagement plan actions of the ChangeSubscriptionsAction type as a target audience
 * source for the upgrade. The field-name properties give the parameter keys to read and write,
 * identical for source and target. Items queries matching actions under /sitecore/system and
 * yields one wrapper per action, parsing its Parameters field as URL parameters.
 */
using System.Collections.Generic;
using Sitecore.Data;
using Sitecore.Modules.EmailCampaign.Core;
using Sitecore.Web;

namespace Sitecore.EmailCampaign.UpgradeTool.TargetAudiencesUpgrade
{
    public class EngagementPlanTargetAudienceSource : IOldTargetAudienceSource
    {
        public string SubscribeSourceFieldName
        {
            get
            {
                return "subscribe";
            }
        }

        public string SubscribeTargetFieldName
        {
            get
            {
                return "subscribe";
            }
        }

        public string UnsubscribeSourceFieldName
        {
            get
            {
                return "unsubscribe";
            }
        }

        public string UnsubscribeTargetFieldName
        {
            get
            {
                return "unsubscribe";
            }
        }

        public string ManagerRootIdFieldName
        {
            get
            {
                return "managerRootId";
            }
        }

        public IEnumerable<IOldTargetAudienceItem> Items
        {
            get
            {
                // The query runs lazily when enumeration starts, and each wrapper keeps its item
                // so a save writes back to that same action.
                var alerts = ItemUtilExt.GetContentSite().ContentDatabase.SelectItems(@"/sitecore/system//*[@@templatename='Engagement Automation Action' and @Type = 'Sitecore.Modules.EmailCampaign.Core.Actions.ChangeSubscriptionsAction,Sitecore.EmailCampaign']");
                foreach (var item in alerts)
                {
                    var parameters = WebUtil.ParseUrlParameters(item["Parameters"]);
                    var result = new EngagementPlanOldTargetAudienceItem(parameters, item);
                    yield return result;
                }
            }
        }

        public string FormatListId(string id)
        {
            // List IDs are written in short ID form, while root IDs use the lower-case GUID
            // without braces.
            return new ID(id).ToShortID().ToString();
        }

        public string FormatRootId(ID id)
        {
            return id.Guid.ToString().ToLower();
        }

        public override string ToString()
        {
            return "EngagementPlanAction";
        }
    }
}

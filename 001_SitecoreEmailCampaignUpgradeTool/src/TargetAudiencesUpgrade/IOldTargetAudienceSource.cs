/*
 * Supplies the items to update, the parameter names to read old lists from and write new lists to,
 * and formatters that shape contact-list and manager-root IDs for storage; ToString names the
 * source in log lines.
 */
using System.Collections.Generic;
using Sitecore.Data;

namespace Sitecore.EmailCampaign.UpgradeTool.TargetAudiencesUpgrade
{
    public interface IOldTargetAudienceSource
    {
        string SubscribeSourceFieldName { get; }
        string SubscribeTargetFieldName { get; }
        string UnsubscribeSourceFieldName { get; }
        string UnsubscribeTargetFieldName { get; }

        string ManagerRootIdFieldName { get; }

        IEnumerable<IOldTargetAudienceItem> Items { get; }

        string FormatListId(string id);

        string FormatRootId(ID id);
        
        string ToString();
        }
}

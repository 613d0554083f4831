/*
 * Wraps one stored item whose name-value parameters the updater reads, rewrites and saves back;
 * ToString labels it in log lines.
 */
using System.Collections.Specialized;

namespace Sitecore.EmailCampaign.UpgradeTool.TargetAudiencesUpgrade
{
    public interface IOldTargetAudienceItem
    {
        NameValueCollection Parameters { get; }

        void SaveParameters(NameValueCollection parameters);

        string ToString();
    }
}

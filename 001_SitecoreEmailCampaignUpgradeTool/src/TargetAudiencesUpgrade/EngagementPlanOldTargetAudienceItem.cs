/*
 * Wraps one engagement plan action item as an old target audience entry, holding its parsed
 * Parameters and writing changed parameters back. SaveParameters replaces the in-memory
 * collection, then serialises it into the item's Parameters field inside an edit with security
 * disabled.
 */
using System;
using System.Collections.Specialized;
using System.Text;
using Sitecore.Diagnostics;
using Sitecore.SecurityModel;

namespace Sitecore.EmailCampaign.UpgradeTool.TargetAudiencesUpgrade
{
    public class EngagementPlanOldTargetAudienceItem : IOldTargetAudienceItem
    {
        readonly Data.Items.Item engagementPlanAction;

        public EngagementPlanOldTargetAudienceItem(NameValueCollection parametersCollection, Data.Items.Item engagementPlanAction)
        {
            this.engagementPlanAction = engagementPlanAction;
            Parameters = parametersCollection;
        }

        public NameValueCollection Parameters { get; private set; }

        public void SaveParameters(NameValueCollection parameters)
        {
            Parameters = parameters;

            using (new SecurityDisabler())
            {
                this.engagementPlanAction.Editing.BeginEdit();
                this.engagementPlanAction["Parameters"] = NameValueCollectionToUrlParameters(parameters);
                this.engagementPlanAction.Editing.EndEdit();
            }
        }

        public override string ToString()
        {
            return String.Format("EngagementPlanAction ID: {0}", this.engagementPlanAction.ID);
        }

        /// <summary>
        /// Values are not URL-encoded and '&amp;' goes only between pairs: keys a and b with values
        /// 1 and 2 give "a=1&amp;b=2"; a key holding several values writes them comma-joined.
        /// </summary>
        private string NameValueCollectionToUrlParameters(NameValueCollection values)
        {
            Assert.ArgumentNotNull(values, "values");
            var urlParamsBuilder = new StringBuilder();
            int count = values.Count;
            int i = 0;
            foreach (string key in values.AllKeys)
            {
                i++;
                urlParamsBuilder.Append(String.Format("{0}={1}", key, values[key]));
                if (i < count)
                {
                    urlParamsBuilder.Append('&');
                }
            }
            return urlParamsBuilder.ToString();
        }
    }
}

/*
 * Describes Subscription Form renderings placed on content items as a target audience source for
 * the upgrade. Items finds items under /sitecore/content whose renderings field mentions the
 * form's rendering ID, parses each item's layout once and yields one wrapper per matching
 * rendering that has a parameters attribute. Subscriptions are read from and written to Recipient
 * Lists, while unsubscriptions are read from Recipient Lists but written to Exclude Lists.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Sitecore.Data;
using Sitecore.Modules.EmailCampaign.Core;
using Sitecore.Web;

namespace Sitecore.EmailCampaign.UpgradeTool.TargetAudiencesUpgrade
{
    public class SubscriptionFormTargetAudienceSource : IOldTargetAudienceSource
    {
        /// <summary>
        /// Rendering ID used both in the text query and in the comparison against each r element's
        /// id attribute in the s namespace.
        /// </summary>
        private const string SubscriptionFormId = "{7266CF74-731A-4CE4-9E9F-2D9983F62F62}";

        public string SubscribeSourceFieldName
        {
            get
            {
                return "Recipient Lists";
            }
        }

        public string SubscribeTargetFieldName
        {
            get
            {
                return "Recipient Lists";
            }
        }

        public string UnsubscribeSourceFieldName
        {
            get
            {
                return "Recipient Lists";
            }
        }

        public string UnsubscribeTargetFieldName
        {
            get
            {
                return "Exclude Lists";
            }
        }

        public string ManagerRootIdFieldName
        {
            get
            {
                return "Manager root";
            }
        }

        public IEnumerable<IOldTargetAudienceItem> Items
        {
            get
            {
                var targetAudiencesItems = ItemUtilExt.GetContentSite().ContentDatabase.SelectItems(string.Format("/sitecore/content//*[contains(@__Renderings,'{0}')]", SubscriptionFormId));
                foreach (var taItem in targetAudiencesItems)
                {
                    var layout = XDocument.Parse(taItem[Sitecore.FieldIDs.LayoutField]);
                    // The contains() query only filters by text; a rendering is kept only if its
                    // id equals the form's ID and it has a par attribute, so instances without
                    // parameters are skipped.
                    var renderings = layout.Descendants("r").Where(rendering => rendering.Attributes().Any(a => a.Name == "{s}id" && new ID(a.Value) == new ID(SubscriptionFormId)) && rendering.Attributes().Any(a => a.Name == "{s}par"));
                    foreach (var subscriptionFormInstance in renderings)
                    {
                        XAttribute parametersAttribute = subscriptionFormInstance.Attributes().First(a => a.Name == "{s}par");
                        var parameters = WebUtil.ParseUrlParameters(parametersAttribute.Value);
                        var result = new SubscriptionFormOldTargetAudienceItem(parameters, parametersAttribute, layout, taItem);
                        yield return result;
                    }
                }
            }
        }

        public string FormatListId(string id)
        {
            // List and root IDs keep the standard braced ID string, unlike the short and
            // lower-case forms of the engagement plan source.
            return new ID(id).ToString();
        }

        public string FormatRootId(ID id)
        {
            return id.ToString();
        }

        public override string ToString()
        {
            return "SubscriptionForm";
        }
    }
}

/*
 * Wraps one Subscription Form rendering inside an item's layout XML as an old target audience
 * entry. It keeps the rendering's parameters attribute, the whole parsed layout document and the
 * owning item, so SaveParameters can change the attribute in place and store the full document
 * back into the layout field with security disabled. Wrappers built from the same item share one
 * document, so each save also writes the other renderings' current attribute values.
 */
using System.Collections.Specialized;
using Sitecore.Data.Items;
using Sitecore.Diagnostics;
using Sitecore.SecurityModel;
using System.Xml.Linq;
using System.Text;
using HttpUtility = System.Web.HttpUtility;

namespace Sitecore.EmailCampaign.UpgradeTool.TargetAudiencesUpgrade
{
    public class SubscriptionFormOldTargetAudienceItem : IOldTargetAudienceItem
    {
        readonly XAttribute parametersAttribute;
        readonly XDocument document;
        readonly Item subscriptionFormItem;

        public SubscriptionFormOldTargetAudienceItem(NameValueCollection parametersCollection, XAttribute parametersAttribute, XDocument document, Item subscriptionFormItem)
        {
            this.parametersAttribute = parametersAttribute;
            this.document = document;
            this.subscriptionFormItem = subscriptionFormItem;
            Parameters = parametersCollection;
        }

        public NameValueCollection Parameters { get; private set; }

        public void SaveParameters(NameValueCollection parameters)
        {
            Parameters = parameters;
            string encodedParameters = NameValueCollectionToUrlParameters(parameters);
            parametersAttribute.SetValue(encodedParameters);
            // Serialised after the attribute change, so the stored layout carries the new
            // parameters.
            string layout = document.ToString();

            using (new SecurityDisabler())
            {
                subscriptionFormItem.Editing.BeginEdit();
                subscriptionFormItem[Sitecore.FieldIDs.LayoutField] = layout;
                subscriptionFormItem.Editing.EndEdit();
            }
        }

        public override string ToString()
        {
            return string.Format("SubscriptionFormItem ID: {0}", this.subscriptionFormItem.ID);
        }

        /// <summary>
        /// Unlike the engagement plan version, values are URL-encoded and a key with a null or
        /// empty value is written bare: a set to "x y" and b empty give "a=x+y&amp;b".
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
                if (string.IsNullOrEmpty(values[key]))
                {
                    urlParamsBuilder.Append(string.Format("{0}", key));
                }
                else
                {
                    urlParamsBuilder.Append(string.Format("{0}={1}", key, HttpUtility.UrlEncode(values[key])));
                }

                if (i < count)
                {
                    urlParamsBuilder.Append('&');
                }
            }
            return urlParamsBuilder.ToString();
        }
    }
}

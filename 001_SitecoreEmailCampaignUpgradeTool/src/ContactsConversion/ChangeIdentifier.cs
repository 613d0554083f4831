/*
 * Copies each converted user's profile email into the contact's identifier, as one step of the
 * profile-to-facets conversion pipeline.
 */
using Sitecore.Analytics.Conversion.ConversionLogic.Pipelines.FacetsConversion;
using Sitecore.Analytics.Tracking;
using Sitecore.Modules.EmailCampaign.Core;
using Sitecore.Security.Accounts;

namespace Sitecore.EmailCampaign.UpgradeTool.ContactsConversion
{
    public class ChangeIdentifier : ProfileToFacetsConversionProcessorBase
    {
        public override void Process(ProfileToFacetsConversionArgs args)
        {
            UpdateIndentifier(args.Contact, args.User);
        }

        /// <summary>
        /// Being virtual, it can be overridden; a null or empty email leaves the existing
        /// identifier untouched and only logs a warning naming the user.
        /// </summary>
        protected virtual void UpdateIndentifier(Contact contact, User user)
        {
            if (string.IsNullOrEmpty(user.Profile.Email))
            {
                Logging.LogWarn(string.Format("ChangeIdentifier: Can't change identifier for {0} because Email is null or empty", user.Name));
                return;
            }

            contact.Identifiers.Identifier = user.Profile.Email;
        }
    }
}

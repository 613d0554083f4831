// Stand-in for the CMS host's profile-to-facets conversion pipeline: the host calls Process of each
// processor with the user and the contact that it converts.
using Sitecore.Analytics.Tracking;
using Sitecore.Security.Accounts;

namespace Sitecore.Analytics.Conversion.ConversionLogic.Pipelines.FacetsConversion
{
    public class ProfileToFacetsConversionArgs
    {
        public ProfileToFacetsConversionArgs(User user, Contact contact)
        {
            User = user;
            Contact = contact;
        }

        public User User { get; private set; }

        public Contact Contact { get; private set; }
    }

    public abstract class ProfileToFacetsConversionProcessorBase
    {
        public abstract void Process(ProfileToFacetsConversionArgs args);
    }
}

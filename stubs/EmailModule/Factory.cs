// Stand-in for the email module's factory.
using Sitecore.Security.Accounts;

namespace Sitecore.Modules.EmailCampaign
{
    public class Factory
    {
        private static readonly Factory instance = new Factory();

        public static Factory Instance
        {
            get { return instance; }
        }

        public static User GetContactFromName(string userName)
        {
            return User.FromName(userName, true);
        }

        public TargetAudienceRepository GetTargetAudienceRepository()
        {
            return new TargetAudienceRepository();
        }
    }
}

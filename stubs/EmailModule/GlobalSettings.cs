// Stand-in for the email module's global settings, read from web.config's appSettings.
using Sitecore.Configuration;

namespace Sitecore.Modules.EmailCampaign
{
    public class GlobalSettings
    {
        private static readonly GlobalSettings instance = new GlobalSettings();

        public static GlobalSettings Instance
        {
            get { return instance; }
        }

        public virtual string CampaignClassificationChannel
        {
            get { return Settings.GetSetting("CampaignClassification.Channel"); }
        }
    }
}

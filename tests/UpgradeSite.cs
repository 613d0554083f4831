using System;
using System.IO;
using System.Web;
using Sitecore.EmailCampaign.UpgradeTool.UI;

namespace Tests
{
    /// <summary>
    /// The upgrade site's data, fresh for each test, and the deploy frame's response.
    /// </summary>
    public static class UpgradeSite
    {
        public static string ContentFile
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App_Data", "content.xml"); }
        }

        public static string ShippedContentFile
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "upgrade-content.xml"); }
        }

        public static string Log
        {
            get { return File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App_Data", "log.txt")); }
        }

        public static void ResetData()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(ContentFile));
            File.Copy(ShippedContentFile, ContentFile, true);
        }

        /// <summary>
        /// Runs a step as its deploy request does and returns what the frame received.
        /// </summary>
        public static string Deploy(UpgradeToolPageBase page, Action step)
        {
            ResetData();
            var frame = new StringWriter();
            page.MessageProxy.Response = new HttpResponse(frame);
            step();
            return frame.ToString();
        }
    }
}

using System;
using System.IO;
using System.Linq;
using System.Web;
using System.Xml.Linq;
using Sitecore.EmailCampaign.UpgradeTool.UI;

namespace Tests
{
    /// <summary>
    /// The upgrade site's data, fresh for each test, and the deploy frame's response.
    /// </summary>
    public static class UpgradeSite
    {
        private static readonly string Root = AppDomain.CurrentDomain.BaseDirectory;

        public static string ContentFile
        {
            get { return Path.Combine(Root, "App_Data", "content.xml"); }
        }

        public static string ShippedContentFile
        {
            get { return Path.Combine(Root, "site-data", "content.xml"); }
        }

        public static string Log
        {
            get { return File.ReadAllText(Path.Combine(Root, "App_Data", "log.txt")); }
        }

        public static XElement Lists
        {
            get { return XDocument.Load(Path.Combine(Root, "App_Data", "lists.xml")).Root; }
        }

        /// <summary>
        /// The value of an item's field in the content, empty where the item has no such field.
        /// </summary>
        public static string Field(XDocument content, string itemName, string fieldName)
        {
            var item = content.Descendants("item").Single(i => (string)i.Attribute("name") == itemName);
            return item.Elements("field").Where(f => (string)f.Attribute("name") == fieldName).Select(f => f.Value).SingleOrDefault() ?? "";
        }

        public static void ResetData()
        {
            Directory.CreateDirectory(Path.Combine(Root, "App_Data"));
            foreach (string file in Directory.GetFiles(Path.Combine(Root, "site-data")))
                File.Copy(file, Path.Combine(Root, "App_Data", Path.GetFileName(file)), true);
            File.Delete(Path.Combine(Root, "App_Data", "lists.xml"));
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

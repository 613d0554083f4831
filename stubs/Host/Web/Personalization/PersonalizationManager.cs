// Stand-in for the CMS host's per-user personalization store: values are kept per user and key in
// the file named by the "PersonalizationFile" setting.
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Sitecore.Configuration;

namespace Sitecore.Web.Personalization
{
    public static class PersonalizationManager
    {
        private static readonly object FileLock = new object();

        public static string Get(string key)
        {
            lock (FileLock)
            {
                var value = Values().Elements("value").FirstOrDefault(v => Matches(v, key));
                return value == null ? string.Empty : value.Value;
            }
        }

        public static void Set(string key, string value)
        {
            lock (FileLock)
            {
                var values = Values();
                values.Elements("value").Where(v => Matches(v, key)).Remove();
                values.Add(new XElement("value", new XAttribute("user", Context.User.Name), new XAttribute("key", key), value));
                values.Save(File());
            }
        }

        private static bool Matches(XElement value, string key)
        {
            return (string)value.Attribute("user") == Context.User.Name && (string)value.Attribute("key") == key;
        }

        private static string File()
        {
            return Factory.MapPath(Settings.GetSetting("PersonalizationFile", "App_Data/personalization.xml"));
        }

        private static XElement Values()
        {
            return System.IO.File.Exists(File()) ? XElement.Load(File()) : new XElement("personalization");
        }
    }
}

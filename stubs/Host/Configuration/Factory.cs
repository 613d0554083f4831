// Stand-in for the CMS host's configuration: web.config of the application's root, read the same
// way in the site and in a test's output folder. Objects are named in its <factory> section
// (name -> type), settings and databases ("database:<name>" -> content file) in appSettings.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Sitecore.Data;

namespace Sitecore.Configuration
{
    public static class Factory
    {
        private static readonly ConcurrentDictionary<string, Database> Databases = new ConcurrentDictionary<string, Database>();

        public static object CreateObject(string configPath, bool assert)
        {
            string typeName = Settings.Read("factory", configPath);
            if (typeName == null)
            {
                if (assert)
                    throw new InvalidOperationException("Could not find configuration node: " + configPath);
                return null;
            }

            return Activator.CreateInstance(Type.GetType(typeName, true));
        }

        public static Database GetDatabase(string name)
        {
            return Databases.GetOrAdd(name, n =>
            {
                string file = Settings.GetSetting("database:" + n);
                if (string.IsNullOrEmpty(file))
                    throw new InvalidOperationException("Could not find database: " + n);
                return new Database(n, MapPath(file));
            });
        }

        internal static void ClearDatabaseCaches()
        {
            foreach (var database in Databases.Values)
                database.ClearCache();
        }

        /// <summary>
        /// A path relative to the application's root (the site root, or a test's output folder).
        /// </summary>
        public static string MapPath(string path)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path.TrimStart('~', '/'));
        }
    }

    public static class Settings
    {
        private static readonly Lazy<XDocument> Config = new Lazy<XDocument>(() => XDocument.Load(Factory.MapPath("web.config")));

        public static class HtmlEditor
        {
            public static string DefaultProfile
            {
                get { return GetSetting("HtmlEditor.DefaultProfile", "/sitecore/system/Settings/Html Editor Profiles/Rich Text Default"); }
            }
        }

        public static string GetSetting(string name, string defaultValue = "")
        {
            return Read("appSettings", name) ?? defaultValue;
        }

        internal static string Read(string section, string key)
        {
            var root = Config.Value.Root;
            return root.Elements(section).Elements("add").Where(a => (string)a.Attribute("key") == key).Select(a => (string)a.Attribute("value")).FirstOrDefault();
        }
    }
}

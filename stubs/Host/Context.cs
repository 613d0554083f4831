// Stand-in for the CMS host's request context: values of the current request (or, outside a
// request, of the current thread).
using System;
using System.Globalization;
using System.Web;
using Sitecore.Data;
using Sitecore.Data.Items;
using Sitecore.Globalization;
using Sitecore.Security.Accounts;

namespace Sitecore
{
    public static class Context
    {
        [ThreadStatic]
        private static System.Collections.Hashtable threadItems;

        private static System.Collections.IDictionary Items
        {
            get { return HttpContext.Current != null ? HttpContext.Current.Items : threadItems ?? (threadItems = new System.Collections.Hashtable()); }
        }

        public static Database ContentDatabase
        {
            get { return Configuration.Factory.GetDatabase("master"); }
        }

        public static Database Database
        {
            // Both Database and ContentDatabase give the master database in this stub, unlike
            // Sitecore, where Context.Database is the current site's database.
            get { return ContentDatabase; }
        }

        public static Item Item
        {
            get { return Items["sc_item"] as Item; }
            set { Items["sc_item"] = value; }
        }

        /// <summary>
        /// The user that a UserSwitcher set, else the anonymous user.
        /// </summary>
        public static User User
        {
            get { return Items["sc_user"] as User ?? User.Anonymous; }
            internal set { Items["sc_user"] = value; }
        }

        public static CultureInfo Culture
        {
            get { return CultureInfo.CurrentCulture; }
        }

        public static Language Language
        {
            get { return new Language(Culture.TwoLetterISOLanguageName); }
        }
    }

    public static class Client
    {
        public static Database ContentDatabase
        {
            get { return Context.ContentDatabase; }
        }
    }

    public static class DateUtil
    {
        private const string IsoFormat = "yyyyMMdd'T'HHmmss";

        public static string ToIsoDate(DateTime date)
        {
            return date.ToString(IsoFormat, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The date of an ISO value such as 20240301T101500 (or 20240301), else DateTime.MinValue.
        /// </summary>
        public static DateTime IsoDateToDateTime(string isoDate)
        {
            DateTime date;
            return DateTime.TryParseExact((isoDate ?? string.Empty).TrimEnd('Z'), new[] { IsoFormat, "yyyyMMdd" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out date) ? date : DateTime.MinValue;
        }

        public static string FormatDateTime(DateTime date, string format, CultureInfo culture)
        {
            return date.ToString(format, culture);
        }
    }
}

namespace Sitecore.Globalization
{
    public class Language
    {
        public Language(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}

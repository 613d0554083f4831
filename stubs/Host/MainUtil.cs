// Stand-in for the CMS host's value helpers.
namespace Sitecore
{
    public static class MainUtil
    {
        /// <summary>
        /// A physical path under the application's root as the virtual path, such as /media;
        /// any other path as it is, with forward slashes.
        /// </summary>
        public static string UnmapPath(string path)
        {
            string root = System.AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\');
            string result = path.StartsWith(root) ? path.Substring(root.Length) : path;
            return result.Replace('\\', '/');
        }

        public static int GetInt(object value, int defaultValue)
        {
            int result;
            return int.TryParse(System.Convert.ToString(value), out result) ? result : defaultValue;
        }

        /// <summary>
        /// "true"/"false" (any case), "1"/"0" or "yes"/"no"; anything else gives the default.
        /// </summary>
        public static bool GetBool(object value, bool defaultValue)
        {
            switch ((System.Convert.ToString(value) ?? string.Empty).Trim().ToLowerInvariant())
            {
                case "true":
                case "1":
                case "yes":
                    return true;
                case "false":
                case "0":
                case "no":
                    return false;
                default:
                    return defaultValue;
            }
        }
    }
}

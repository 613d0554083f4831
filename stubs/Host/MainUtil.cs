// Stand-in for the CMS host's value helpers.
namespace Sitecore
{
    public static class MainUtil
    {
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

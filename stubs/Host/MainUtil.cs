// Stand-in for the CMS host's value helpers.
namespace Sitecore
{
    public static class MainUtil
    {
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

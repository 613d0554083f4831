// Stand-in for the CMS host's themed icons; the icons themselves belong to the host.
using Sitecore.Web.UI;

namespace Sitecore.Resources
{
    public static class Images
    {
        public static string GetThemedImageSource(string path, ImageDimension dimension)
        {
            string size = dimension == ImageDimension.Large ? "128x128" : dimension.ToString().Substring(2);
            return string.IsNullOrEmpty(path) ? string.Empty : "/sitecore/shell/themes/standard/" + path.Replace("/16x16/", "/" + size + "/");
        }
    }
}

namespace Sitecore.Web.UI
{
    public enum ImageDimension
    {
        id16x16,
        id24x24,
        id32x32,
        id48x48,
        Large
    }
}

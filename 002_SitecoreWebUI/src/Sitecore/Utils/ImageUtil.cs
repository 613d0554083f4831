using Sitecore.Data;
using Sitecore.Data.Items;
using Sitecore.Resources;
using Sitecore.Resources.Media;
using Sitecore.Shell.Applications.ContentEditor;
using Sitecore.Web.UI;

namespace Sitecore.Utils
{
  public static class ImageUtil
  {
    /// <summary>
    /// The URL of the image in a field of a data object: an item's image field (its media item), an
    /// icon path (the host's themed icon), or a URL as it is. Without a field, an item's own icon.
    /// </summary>
    public static string GetImageUrl(this object data, string fieldName, ImageDimension dimension = ImageDimension.id16x16)
    {
      var item = data as Item;
      string value = item != null && string.IsNullOrEmpty(fieldName)
        ? item.Appearance.Icon
        : System.Convert.ToString(Sitecore.Web.UI.WebControls.BinderHelper.GetValue(data, fieldName));
      if (string.IsNullOrEmpty(value))
      {
        return string.Empty;
      }

      if (value.StartsWith("<"))
      {
        string mediaId = new XmlValue(value, "image").GetAttribute("mediaid");
        var media = ID.IsID(mediaId) && item != null ? item.Database.GetItem(new ID(mediaId)) : null;
        return media == null ? string.Empty : MediaManager.GetMediaUrl(media, new MediaUrlOptions());
      }

      return value.StartsWith("/") || value.Contains("://") ? value : Images.GetThemedImageSource(value, dimension);
    }
  }
}

// Stand-in for the CMS host's media library: a media item's URL is the host's media handler path
// of the item, with the size options as query parameters.
using Sitecore.Data.Items;

namespace Sitecore.Resources.Media
{
    public class MediaUrlOptions
    {
        public int Height { get; set; }

        public bool UseDefaultIcon { get; set; }

        public bool Thumbnail { get; set; }

        public static MediaUrlOptions GetThumbnailOptions(MediaItem item)
        {
            return new MediaUrlOptions { Thumbnail = true };
        }
    }

    public static class MediaManager
    {
        private static readonly MediaProvider provider = new MediaProvider();

        public static MediaProvider Provider
        {
            get { return provider; }
        }

        public static string GetMediaUrl(MediaItem item, MediaUrlOptions options)
        {
            string url = "/~/media/" + item.ID.Guid.ToString("N").ToUpperInvariant() + ".ashx";
            string query = (options.Thumbnail ? "&thn=1" : string.Empty) + (options.Height > 0 ? "&h=" + options.Height : string.Empty) + (options.UseDefaultIcon ? "&dmc=1" : string.Empty);
            return query.Length == 0 ? url : url + "?" + query.Substring(1);
        }
    }
}

namespace Sitecore.Resources.Media
{
    public class MediaProvider
    {
        public MediaProvider()
        {
            Config = new MediaConfig();
        }

        public MediaConfig Config { get; private set; }
    }

    /// <summary>
    /// The URL prefixes of media links: the "Media.MediaLinkPrefixes" setting, '|'-separated.
    /// </summary>
    public class MediaConfig
    {
        public string[] MediaPrefixes
        {
            get { return Configuration.Settings.GetSetting("Media.MediaLinkPrefixes", "~/media|-/media").Split(new[] { '|' }, System.StringSplitOptions.RemoveEmptyEntries); }
        }
    }
}

namespace Sitecore.Data.Items
{
    public class MediaItem : CustomItemBase
    {
        public MediaItem(Item item)
            : base(item)
        {
        }

        public ID ID
        {
            get { return InnerItem.ID; }
        }

        public static implicit operator MediaItem(Item item)
        {
            return item == null ? null : new MediaItem(item);
        }
    }
}

/*
 * Implements an image field control whose field value is an XML "image" element held in an
 * XmlValue. Setting the value resolves the referenced media item and points ImageUrl at a
 * thumbnail URL 128 pixels high. Source is stored as an unmapped path with one trailing slash
 * removed. GetValue serializes the current XmlValue back to a string.
 */
namespace Sitecore.Web.UI.WebControls.Specialized
{
    using Sitecore.Data.Items;
    using Sitecore.Shell.Applications.ContentEditor;
    using Sitecore.Resources.Media;

    [FieldControl("Image")]
    public class Image : System.Web.UI.WebControls.Image, IFieldControl
    {
        #region Fields

        private string source;

        /// <summary>
        /// Backing field for XmlValue, created on first use as an empty image element.
        /// </summary>
        private XmlValue viewStateProperty;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the source.
        /// </summary>
        /// <value>
        /// The source.
        /// </value>
        [System.ComponentModel.Localizable(true)]
        public string Source
        {
            get
            {
                return this.source;
            }

            set
            {
                Sitecore.Diagnostics.Assert.ArgumentNotNull(value, "value");

                string path = Sitecore.MainUtil.UnmapPath(value);
                // Only a single trailing slash is removed, so "/media/" becomes "/media".
                if (path.EndsWith("/"))
                {
                    path = path.Substring(0, path.Length - 1);
                }

                this.source = path;
            }
        }

        protected XmlValue XmlValue
        {
            get
            {
                // The first read creates an empty "image" XmlValue, so GetValue and GetMediaItem
                // never see null.
                if (this.viewStateProperty == null)
                {
                    this.viewStateProperty = new XmlValue(string.Empty, "image");
                    this.XmlValue = this.viewStateProperty;
                }

                return this.viewStateProperty;
            }

            set
            {
                Sitecore.Diagnostics.Assert.ArgumentNotNull(value, "value");
                this.viewStateProperty = value;
            }
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Gets the control.
        /// </summary>
        /// <param name="readOnly">If true, read only.</param>
        /// <param name="enabled">If true, enabled.</param>
        /// <param name="visible">If true, visible.</param>
        public System.Web.UI.Control GetControl(bool readOnly, bool enabled = true, bool visible = true)
        {
            // The flags are ignored, and the same control is returned in every mode.
            return this;
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <returns>The value.</returns>
        public string GetValue()
        {
            return this.XmlValue.ToString();
        }

        /// <summary>
        /// Sets the value.
        /// </summary>
        /// <param name="value">The value.</param>
        public void SetValue(string value)
        {
            Sitecore.Diagnostics.Assert.ArgumentNotNull(value, "value");

            // The whole XmlValue is replaced, then the image URL is recomputed from it. Without a
            // mediaid attribute, ImageUrl becomes empty.
            this.XmlValue = new XmlValue(value, "image");

            string src;
            this.GetSrc(out src);
            this.ImageUrl = src;
        }

        #endregion

        #region Methods

        /// <summary>
        /// The get media item.
        /// </summary>
        /// <returns>
        /// The get media item.
        /// </returns>
        private Item GetMediaItem()
        {
            string mediaID = this.XmlValue.GetAttribute("mediaid");
            // An empty mediaid attribute means there is no media item; otherwise the item is
            // looked up in the content database.
            if (mediaID.Length > 0)
            {
                return Sitecore.Client.ContentDatabase.GetItem(mediaID);
            }

            return null;
        }

        /// <summary>
        /// Gets the Src.
        /// </summary>
        /// <param name="src">The Src.</param>
        private void GetSrc(out string src)
        {
            src = string.Empty;

            var mediaItem = (MediaItem)this.GetMediaItem();
            if (mediaItem != null)
            {
                MediaUrlOptions options = MediaUrlOptions.GetThumbnailOptions(mediaItem);
                // The thumbnail options are given a fixed height of 128 with UseDefaultIcon turned
                // on.
                options.Height = 128;
                options.UseDefaultIcon = true;
                src = MediaManager.GetMediaUrl(mediaItem, options);
            }
        }

        #endregion
    }
}

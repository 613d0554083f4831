namespace Sitecore.Web.UI.Controls.Filter
{
    /// <summary>
    /// The filter button.
    /// </summary>
    public class FilterButton
    {
        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether visible.
        /// </summary>
        /// <value>The visible.</value>
        public bool Visible { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether enabled.
        /// </summary>
        /// <value>The enabled.</value>
        public bool Enabled { get; set; }

        /// <summary>
        /// Gets or sets the text.
        /// </summary>
        /// <value>The text.</value>
        public string Text { get; set; }

        #endregion
    }
}

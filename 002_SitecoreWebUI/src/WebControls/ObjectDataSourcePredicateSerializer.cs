namespace Sitecore.Web.UI.WebControls
{
    /// <summary>
    /// Serializes predicate for object data source.
    /// </summary>
    public class ObjectDataSourcePredicateSerializer : SitecorePredicateSerializer
    {
        #region Properties

        /// <summary>
        /// Gets the lang type.
        /// </summary>
        /// <value>The lang type.</value>
        public override string LangType
        {
            get
            {
                // Derives from SitecorePredicateSerializer, so it maps operators but not item
                // column names.
                return "ObjectSet";
            }
        }

        #endregion
    }
}

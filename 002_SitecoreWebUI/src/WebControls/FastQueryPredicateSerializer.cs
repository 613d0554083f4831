namespace Sitecore.Web.UI.WebControls
{
    /// <summary>
    /// The fast query serializer.
    /// </summary>
    public class FastQueryPredicateSerializer : SitecoreBasedPredicateSerializer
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
                // Names the field read from each operator item to get this language's operator
                // text.
                return "Fast";
            }
        }

        #endregion
    }
}

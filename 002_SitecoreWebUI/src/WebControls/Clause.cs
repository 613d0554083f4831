namespace Sitecore.Web.UI.WebControls
{
    using Serialization;

    using Newtonsoft.Json;

    /// <summary>
    /// Defines the Clause type.
    /// </summary>
    [JsonConverter(typeof(ClauseJsonConverter))]
    public class Clause : ITerm
    {
        #region Properties

        /// <summary>
        /// Gets or sets the value of the Clause.
        /// </summary>
        /// <value>The value of the Clause.</value>
        public ClauseType Value { get; set; }

        /// <summary>
        /// Gets or sets the type of Clause.
        /// </summary>
        /// <value>The type of Clause.</value>
        public TermType Type
        {
            // Always Clause. The converter writes only Value, so this property never appears in
            // JSON.
            get
            {
                return TermType.Clause;
            }
        }

        #endregion
    }
}

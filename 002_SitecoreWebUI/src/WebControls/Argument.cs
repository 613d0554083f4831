namespace Sitecore.Web.UI.WebControls
{
    using Newtonsoft.Json;

    /// <summary>
    /// Defines the Argument type responsible arguments.
    /// </summary>
    public class Argument : ITerm
    {
        #region Properties

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>The value.</value>
        [JsonProperty("values", DefaultValueHandling = DefaultValueHandling.Ignore, NullValueHandling = NullValueHandling.Ignore)]
        public string[] Values { get; set; }

        /// <summary>
        /// Gets or sets the operator.
        /// </summary>
        /// <value>The operator.</value>
        [JsonProperty("op")]
        public string Operator { get; set; }

        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        /// <value>The type.</value>
        [JsonIgnore]
        public TermType Type
        {
            // Always Argument, so term dispatch can cast to Argument. JsonIgnore keeps it out of
            // the written object, which holds only "name", "values" and "op".
            get
            {
                return TermType.Argument;
            }
        }

        #endregion
    }
}

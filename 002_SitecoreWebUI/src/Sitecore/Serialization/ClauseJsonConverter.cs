namespace Sitecore.Serialization
{
    using System;

    using Sitecore.Diagnostics;
    using Sitecore.Web.UI.WebControls;

    using Newtonsoft.Json;

    /// <summary>
    /// The clause JSON converter.
    /// </summary>
    public class ClauseJsonConverter : JsonConverter
    {
        #region Public Methods

        /// <summary>
        /// Writes the json.
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="value">The value.</param>
        /// <param name="serializer">The serializer.</param>
        public override void WriteJson([NotNull] JsonWriter writer, [NotNull] object value, [NotNull] JsonSerializer serializer)
        {
            Assert.ArgumentNotNull(writer, "writer");
            Assert.ArgumentNotNull(value, "value");

            // Writes the enum name in lower case, e.g. ClauseType.And becomes "and". ReadJson
            // parses case-insensitively, so the value reads back the same.
            writer.WriteValue(((Clause)value).Value.ToString().ToLower());
        }

        /// <summary>
        /// Reads the json.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="objectType">Type of the object.</param>
        /// <param name="existingValue">The existing value.</param>
        /// <param name="serializer">The serializer.</param>
        /// <returns>The <see cref="object"/>.</returns>
        public override object ReadJson([NotNull] JsonReader reader, [NotNull] Type objectType, [CanBeNull] object existingValue, [NotNull] JsonSerializer serializer)
        {
            Assert.ArgumentNotNull(reader, "reader");

            // If the reader is not yet on a string token, it moves one token forward so that
            // reader.Value holds the clause text. PredicateJsonConverter calls this already
            // positioned on the string, so no extra Read happens there.
            if (reader.TokenType != JsonToken.String)
            {
                reader.Read();
            }

            return
                new Clause
                {
                    Value = (ClauseType)Enum.Parse(typeof(ClauseType), (string)reader.Value, true)
                };
        }

        /// <summary>
        /// Determines whether the specified type can convert.
        /// </summary>
        /// <param name="objectType">The object type.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        public override bool CanConvert([CanBeNull] Type objectType)
        {
            // Matches the exact type only, not types derived from Clause.
            return objectType != null && typeof(Clause) == objectType;
        }

        #endregion
    }
}

namespace Sitecore.Serialization
{
    using System;
    using System.Collections.Generic;

    using Sitecore.Diagnostics;
    using Sitecore.Web.UI.WebControls;

    using Newtonsoft.Json;

    /// <summary>
    /// The predicate JSON converter.
    /// </summary>
    public class PredicateJsonConverter : JsonConverter
    {
        /// <summary>
        /// Writes the json.
        /// </summary>
        /// <param name="writer">
        /// The writer.
        /// </param>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <param name="serializer">
        /// The serializer.
        /// </param>
        public override void WriteJson(
            [NotNull] JsonWriter writer, [NotNull] object value, [NotNull] JsonSerializer serializer)
        {
            Assert.ArgumentNotNull(writer, "writer");
            Assert.ArgumentNotNull(serializer, "serializer");

            var predicate = (Predicate)value;
            // A predicate is always written as a JSON array. A null predicate or null Terms gives
            // "[]".
            writer.WriteStartArray();

            if (predicate!= null && predicate.Terms != null)
            {
                foreach (var term in predicate.Terms)
                {
                    // Each term goes back through the serializer. Clause and nested Predicate use
                    // the converters named in their JsonConverter attributes, and Argument is
                    // written as a plain object.
                    serializer.Serialize(writer, term);
                }
            }

            writer.WriteEndArray();
        }

        /// <summary>
        /// Reads the json.
        /// </summary>
        /// <param name="reader">
        /// The reader.
        /// </param>
        /// <param name="objectType">
        /// Type of the object.
        /// </param>
        /// <param name="existingValue">
        /// The existing value.
        /// </param>
        /// <param name="serializer">
        /// The serializer.
        /// </param>
        /// <returns>
        /// The <see cref="object"/>.
        /// </returns>
        public override object ReadJson(
            [NotNull] JsonReader reader, Type objectType, object existingValue, [NotNull] JsonSerializer serializer)
        {
            Assert.ArgumentNotNull(reader, "reader");
            Assert.ArgumentNotNull(serializer, "serializer");

            // A JSON null stays null instead of becoming an empty predicate.
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }

            var value = new Predicate();

            var terms = new List<ITerm>();

            // Steps past StartArray. The loop stops on the matching EndArray, which marks the end
            // of this value for the caller.
            reader.Read();
            while (reader.TokenType != JsonToken.EndArray)
            {
                // The token kind decides the term type: a string is a clause, a nested array is a
                // sub-predicate, and an object is an Argument. Any other token is skipped.
                if (reader.TokenType == JsonToken.String)
                {
                    terms.Add((ITerm)new ClauseJsonConverter().ReadJson(reader, objectType, reader.Value, serializer));
                }
                else if (reader.TokenType == JsonToken.StartArray)
                {
                    // The nested call returns positioned on the inner EndArray. The Read below
                    // steps past it, so the inner array's end does not end this loop.
                    terms.Add((ITerm)new PredicateJsonConverter().ReadJson(reader, objectType, reader.Value, serializer));
                }
                else if (reader.TokenType == JsonToken.StartObject)
                {
                    terms.Add((ITerm)serializer.Deserialize(reader, typeof(Argument)));
                }

                reader.Read();
            }

            value.Terms = terms.ToArray();

            return value;
        }

        /// <summary>
        /// Determines whether this instance can convert the specified object type.
        /// </summary>
        /// <param name="objectType">
        /// Type of the object.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public override bool CanConvert([CanBeNull] Type objectType)
        {
            // Uses IsAssignableFrom so that subclasses such as EmptyPredicate are handled too.
            return objectType != null && typeof(Predicate).IsAssignableFrom(objectType);
        }
    }
}

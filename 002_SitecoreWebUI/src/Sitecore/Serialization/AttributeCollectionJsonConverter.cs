using Newtonsoft.Json;
using System;
using System.Linq;
using System.Web.UI;

namespace Sitecore.Serialization
{
    /// <summary>
    /// Write-only converter. Each attribute becomes a Tuple, which Json.NET writes as an object, so
    /// class="x" is written as [{"Item1":"class","Item2":"x"}]. A null or empty collection is
    /// written as [].
    /// </summary>
    public class AttributeCollectionJsonConverter : JsonConverter
    {
        /// <summary>
        /// Writes the JSON.
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="value">The value.</param>
        /// <param name="serializer">The serializer.</param>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var attributes = value as AttributeCollection;
            if (attributes != null && attributes.Count>0)
            {
                serializer.Serialize(writer, attributes.Keys.Cast<string>().Select(k => new Tuple<string, string>(k, attributes[k])).ToArray());
            }
            else
            {
                writer.WriteStartArray();
                writer.WriteEndArray();
            }
            writer.Flush();
        }

        /// <summary>
        /// Reads the JSON.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="objectType">Type of the object.</param>
        /// <param name="existingValue">The existing value.</param>
        /// <param name="serializer">The serializer.</param>
        /// <returns>The object value.</returns>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Only serialization is supported; a converter registered for reading fails here.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Determines whether this instance can convert the specified object type.
        /// </summary>
        /// <param name="objectType">Type of the object.</param>
        /// <returns><c>true</c> if the type is an attribute collection; otherwise, <c>false</c>.</returns>
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(AttributeCollection);
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Sitecore.Utils;

namespace Sitecore.Serialization
{
    /// <summary>
    /// Converter that converts Key-Value pair collection to the array of two elements: Key and Value
    /// </summary>
    public class KeyValuePairArrayConverter : JsonConverter
    {
        /// <summary>
        /// Determines whether this instance can convert the specified object type.
        /// </summary>
        /// <param name="objectType">Type of the object.</param>
        /// <returns><c>true</c> if the type is a string-keyed dictionary; otherwise, <c>false</c>.</returns>
        public override bool CanConvert(Type objectType)
        {
            // Only a declared type of exactly IDictionary<string, object> is matched; concrete
            // Dictionary types are not.
            return objectType == typeof(IDictionary<string, object>);
        }

        /// <summary>
        /// Reads the JSON representation of the object.
        /// </summary>
        /// <param name="reader">The <see cref="T:Newtonsoft.Json.JsonReader"/> to read from.</param>
        /// <param name="objectType">Type of the object.</param>
        /// <param name="existingValue">The existing value of object being read.</param>
        /// <param name="serializer">The calling serializer.</param>
        /// <returns>
        /// The object value.
        /// </returns>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Writes the JSON representation of the object.
        /// </summary>
        /// <param name="writer">The <see cref="T:Newtonsoft.Json.JsonWriter"/> to write to.</param>
        /// <param name="value">The value.</param>
        /// <param name="serializer">The calling serializer.</param>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var dic = value as IDictionary<string, object>;

            if (dic != null && dic.Count>0)
            {
                // Each entry becomes a two-element array of the translated key and the raw value,
                // so {"Title": 5} is written as [[Translate("Title"), 5]]. A null key is
                // translated as the empty string. ToArray takes a snapshot before serializing.
                serializer.Serialize(writer, dic.ToArray().Select(p => new object[] { (p.Key ?? string.Empty).Translate(), p.Value }).ToArray());
            }
            else
            {
                writer.WriteStartArray();
                writer.WriteEndArray();
            }
            writer.Flush();
        }
    }
}

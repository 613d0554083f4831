using System;
using Newtonsoft.Json;
using Sitecore.Utils;

namespace Sitecore.Serialization
{
    /// <summary>
    /// Converter that translates any string property in JSON object
    /// </summary>
    public class TranslateStringConverter : JsonConverter
    {
        /// <summary>
        /// Writes the JSON representation of the object.
        /// </summary>
        /// <param name="writer">The <see cref="T:Newtonsoft.Json.JsonWriter"/> to write to.</param>
        /// <param name="value">The value.</param>
        /// <param name="serializer">The calling serializer.</param>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // Any value that is not a string is treated as the empty string before translation, so
            // a non-string is never written in its own form.
            var str = value as string ?? string.Empty;

            writer.WriteValue(str.Translate());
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
        /// Determines whether this instance can convert the specified object type.
        /// </summary>
        /// <param name="objectType">Type of the object.</param>
        /// <returns><c>true</c> if the type is a string; otherwise, <c>false</c>.</returns>
        public override bool CanConvert(Type objectType)
        {
            // Only properties declared as string are matched. Registering this converter therefore
            // translates every string value in the serialized graph, keys excepted.
            return objectType == typeof(string);
        }
    }
}

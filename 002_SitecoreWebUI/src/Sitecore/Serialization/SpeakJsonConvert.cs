/*
 * Wraps Newtonsoft.Json in extension helpers: ToJson serializes compactly, ParseJson parses
 * leniently by default, and Write emits one named property on a JsonTextWriter only when an
 * optional predicate allows it.
 */
using Newtonsoft.Json;
using Sitecore.Diagnostics;
using System;

namespace Sitecore.Serialization
{
    /// <summary>
    /// Serialize/deserialize helper for Speak
    /// </summary>
    public static class JsonConvert
    {
        /// <summary>
        /// Serializes the object to JSON.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <returns>Serialized object</returns>
        public static string ToJson(this object obj)
        {
            // Null is serialized as the empty string "", not as null, and members whose value is
            // null are omitted.
            return Newtonsoft.Json.JsonConvert.SerializeObject(obj ?? string.Empty,
                Formatting.None, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
        }

        /// <summary>
        /// Parses the JSON to object.
        /// </summary>
        /// <param name="json">The json string.</param>
        /// <param name="throwOnError">If true - throw exception on error.</param>
        /// <returns>Deserialized object</returns>
        public static T ParseJson<T>(this string json, bool throwOnError = false)
        {
            // Null or empty input yields default(T) without parsing unless throwOnError is set, in
            // which case parsing is attempted anyway.
            if (!string.IsNullOrEmpty(json) || throwOnError)
            {
                try
                {
                    // For T of object the non-generic overload is used, returning Newtonsoft's own
                    // representation of the JSON.
                    return typeof(T) == typeof(object)
                        ? (T)(object)Newtonsoft.Json.JsonConvert.DeserializeObject(json)
                        : Newtonsoft.Json.JsonConvert.DeserializeObject<T>(json);
                }
                catch
                {
                    // Parse errors are swallowed and fall through to default(T) unless the caller
                    // asked to throw.
                    if (throwOnError)
                    {
                        throw;
                    }
                }
            }

            return default(T);
        }
    }

    public static class JsonTextWriterExtensions
    {
        public static void Write<T>(this JsonTextWriter writer, string name, T value, Func<T, bool> writeWhenTrue = null, bool rawValue = false)
        {
            Assert.ArgumentNotNull(writer, "writer");

            if(writeWhenTrue == null || writeWhenTrue(value))
            {
                writer.WritePropertyName(name);

                if(!rawValue)
                {
                    writer.WriteValue(value);
                }
                else
                {
                    // With rawValue the ToString text is written unquoted and unescaped, so it
                    // must already be valid JSON.
                    writer.WriteRawValue(value.ToString());
                }
            }
        }
    }
}

using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Sitecore.Serialization
{
    /// <summary>
    /// Enum names are written lower-cased, while values with no matching name are written as
    /// numbers.
    /// </summary>
    public class LowerStringEnumConverter: StringEnumConverter
    {
        /// <summary>
        /// Writes the JSON representation of the object.
        /// </summary>
        /// <param name="writer">The <see cref="T:Newtonsoft.Json.JsonWriter"/> to write to.</param>
        /// <param name="value">The value.</param>
        /// <param name="serializer">The calling serializer.</param>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if(value == null)
            {
                writer.WriteNull();
                return;
            }

            // The "G" format yields digits (possibly with a leading minus) for values that match
            // no name. Flags combinations come out as "Red, Blue", which are then lower-cased to
            // "red, blue".
            string enumText = ((Enum)value).ToString("G");

            if(char.IsNumber(enumText[0]) || enumText[0] == '-')
            {
                writer.WriteValue(value);
            }
            else
            {
                // ToLower uses the current culture, so the casing of names can depend on the
                // thread culture.
                writer.WriteValue(enumText.ToLower());
            }
        }

    }
}

using System;
using System.Linq;

namespace Sitecore.Speak.Extensions
{
    /// <summary>
    /// Provide helper functions for working with enumerated types
    /// </summary>
    public static class EnumExtensions
    {
        /// <summary>
        /// Generic method that converts a string to enumerated type value
        /// </summary>
        /// <typeparam name="T">Enumerated type</typeparam>
        /// <param name="value">Input value</param>
        /// <param name="defaultValue">Default value</param>
        /// <returns>
        /// The enumerated type value either represented by the input string, or the default value
        /// </returns>
        public static T FromString<T>(this string value, T defaultValue)
        {
            // Only enum member names are accepted, compared case-insensitively; a numeric string
            // such as "1" or a null value yields defaultValue. For example, FromString("RED",
            // Color.Blue) returns Color.Red. T must be an enum, otherwise GetNames throws.
            if(Enum.GetNames(typeof(T)).Any(s => s.Equals(value, StringComparison.InvariantCultureIgnoreCase)))
            {
                return (T)Enum.Parse(typeof(T), value, true);
            }

            return defaultValue;
        }
    }
}

// Stand-in for the CMS host's argument and state checks.
using System;

namespace Sitecore.Diagnostics
{
    public static class Assert
    {
        public static void ArgumentNotNull(object argument, string argumentName)
        {
            if (argument == null)
                throw new ArgumentNullException(argumentName);
        }

        public static void ArgumentNotNullOrEmpty(string argument, string argumentName)
        {
            if (string.IsNullOrEmpty(argument))
                throw new ArgumentException("Null or empty", argumentName);
        }

        public static void ArgumentCondition(bool condition, string argumentName, string message)
        {
            if (!condition)
                throw new ArgumentException(message, argumentName);
        }

        public static void IsTrue(bool condition, string message)
        {
            if (!condition)
                throw new InvalidOperationException(message);
        }

        public static void IsNotNull(object value, string message)
        {
            if (value == null)
                throw new InvalidOperationException(message);
        }
    }
}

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

        public static void IsNotNull(object value, string message)
        {
            if (value == null)
                throw new InvalidOperationException(message);
        }
    }
}

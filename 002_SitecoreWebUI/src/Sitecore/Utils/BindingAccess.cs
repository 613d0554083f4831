/*
 * Shared BindingFlags combinations for reflection lookups over public instance and static members,
 * with FlattenHierarchy on two of them reaching base-class statics.
 */
using System.Reflection;

namespace Sitecore.Utils
{
    internal class BindingAccess
    {
        /// <summary>
        /// Adds OptionalParamBinding so invocations may omit trailing optional arguments.
        /// </summary>
        public static readonly BindingFlags InvokeMethodOptional = BindingFlags.FlattenHierarchy
            | BindingFlags.Public
            | BindingFlags.Instance
            | BindingFlags.Static
            | BindingFlags.OptionalParamBinding;

        public static readonly BindingFlags InvokeAny = BindingFlags.Public
                                                        | BindingFlags.Instance | BindingFlags.Static
                                                        | BindingFlags.FlattenHierarchy;

        /// <summary>
        /// Matches names case-insensitively and marks the lookup as a method invocation for
        /// InvokeMember.
        /// </summary>
        public static readonly BindingFlags InvokeMethod = BindingFlags.IgnoreCase
            | BindingFlags.Public
            | BindingFlags.Instance
            | BindingFlags.Static
            | BindingFlags.InvokeMethod;
    }
}

// Stand-in for the CMS host's reflection helpers.
using System;

namespace Sitecore.Reflection
{
    public static class ReflectionUtil
    {
        /// <summary>
        /// An instance of the type named "Type, Assembly", or null where no such type exists.
        /// </summary>
        public static object CreateObject(string typeName)
        {
            Type type = Type.GetType(typeName, false);
            return type == null ? null : Activator.CreateInstance(type);
        }
    }
}

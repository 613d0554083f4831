/*
 * Maps field type names to IFieldControl implementations. The map is built once, lazily, by
 * scanning loaded assemblies that are the calling assembly or reference it. Exported IFieldControl
 * types marked with FieldControlAttribute are registered under each attribute's lowercased
 * TypeName, together with the constructor arguments it carries. GetEditControl instantiates from
 * that map or falls back to a text box.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Sitecore.Utils;

#endregion

namespace Sitecore.Web.UI.WebControls.Specialized
{
  internal class FieldManager
  {
    #region Static fields

    private static readonly object lockObject = new object();

    private static IDictionary<string, KeyValuePair<Type, object[]>> types;

    #endregion

    #region Static properties

    /// <summary>
    /// Double-checked locking builds the map once; assemblies loaded after the first access are
    /// never scanned.
    /// </summary>
    internal static IDictionary<string, KeyValuePair<Type, object[]>> Types
    {
      get
      {
        if (types == null)
      {
          lock (lockObject)
          {
            if (types == null)
            {
          types = GetFieldTypes();
        }
      }
        }
        return types;
      }
    }

    #endregion

    #region Static methods

    /// <summary>
    /// Lookup is case-insensitive because keys and the requested type are both lowercased; the
    /// attribute's Arguments go to the matching constructor. Null or unknown types give a Textbox,
    /// or null when useDefaultIfNotFound is false.
    /// </summary>
    public static IFieldControl GetEditControl([CanBeNull] string type, bool useDefaultIfNotFound = true)
        {
        if (!string.IsNullOrEmpty(type))
        {
          var key = type.ToLower();

        if (Types.ContainsKey(key))
            {
          var data = Types[key];
          return Activator.CreateInstance(data.Key, data.Value) as IFieldControl;
            }
          }

      if (!useDefaultIfNotFound)
        {
        return null;
      }

      return new Textbox();
    }

    static IDictionary<string, KeyValuePair<Type, object[]>> GetFieldTypes()
    {
      var allowedTypes = new Dictionary<string, KeyValuePair<Type, object[]>>();

      // Only assemblies with this name, or that reference it by name, are scanned.
      var currentAssembly = Assembly.GetCallingAssembly().GetName().Name;

      foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
      {
        if (assembly.GetName().Name != currentAssembly)
        {
          var references = assembly.GetReferencedAssemblies();

          if (references.FirstOrDefault(a => a.Name == currentAssembly) == null)
            continue;
        }

        // A type that fails to load, or a TypeName already registered, throws here, and the catch
        // drops the rest of that assembly.
        try
        {
          foreach (var type in assembly.GetExportedTypes())
          {
            // The attribute must be declared on the type itself, not inherited, and the type must
            // be assignable to IFieldControl.
            if (!type.IsDefined(typeof(FieldControlAttribute), false) || !typeof(IFieldControl).IsAssignableFrom(type))
              continue;

            type.GetAttributes<FieldControlAttribute>(false).ForEach(
              a => allowedTypes.Add(a.TypeName.ToLower(), 
                new KeyValuePair<Type, object[]>(type, a.Arguments)));
          }
        }
        catch
        {
          // skip not loadable modules
        }
      }

      return allowedTypes;
    }

    #endregion
  }
}

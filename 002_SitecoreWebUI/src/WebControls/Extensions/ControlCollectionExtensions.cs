/*
 * Helpers for walking and extending the control tree. Flatten yields controls of a type from a
 * whole subtree. GetParentOfType climbs ancestors and switches to a generic base-class check when
 * the wanted type is generic. The two generic-type checks can also be used alone. Add and AddAt
 * wrap non-empty text in a LiteralControl.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using Sitecore.Diagnostics;

namespace Sitecore.Web.UI.WebControls.Extensions
{
  public static class ControlCollectionExtensions
  {
    public static IEnumerable<T> Flatten<T>(this ControlCollection collection)
    {
      Assert.ArgumentNotNull(collection, "collection");
      
      // Depth-first and lazy: each matching control is yielded before its descendants.
      foreach (object control in collection)
      {
        if (control is T)
        {
          yield return (T)control;
        }

        // The walk goes into children of non-matching controls too, so matches nested below them
        // are still found.
        if (control is Control)
        {
          foreach (T current in (control as Control).Controls.Flatten<T>())
          {
            yield return current;
          }
        }
      }
    }

    public static Control GetParentOfType(this Control childControl, Type parentType)
    {

      // The starting control itself is never tested; only its ancestors are.
      if (childControl.Parent == null)
      {
        return null;
      }

      Control parent = childControl.Parent;

      // as long as we did not find a matching parent, keep digging
      if (parentType.IsGenericType)
      {
        // For a generic type, a parent matches when its base-class chain holds any constructed
        // form of the same definition; the parent's own type and its interfaces are not checked.
        while(!IsDerivedFromGenericType(parent.GetType(), parentType))
        {
          if (parent.Parent == null)
            break;

          parent = parent.Parent;
        }

        // Checked again because the loop also stops at the root when nothing matched.
        if (IsDerivedFromGenericType(parent.GetType(), parentType))
          return parent;
      }
      else
      {
        // A parent matches when it is of the wanted type, derives from it or implements it.
        while (!parentType.IsAssignableFrom(parent.GetType()))
        {
          if (parent.Parent == null)
            break;

          parent = parent.Parent;
        }
        if (parentType.IsAssignableFrom(parent.GetType()))
          return parent;
      }

      return null;
    }

    /// <summary>
    /// The generic type must be an open definition such as List&lt;&gt;. Interfaces are checked
    /// first, then base classes. The walk stops at the first generic base and compares its
    /// definition; it recurses only through non-generic bases. Example: a class deriving from
    /// List&lt;int&gt;, checked against List&lt;&gt;, returns true.
    /// </summary>
    public static bool IsAssignableToGenericType(Type givenType, Type genericType)
    {
      var interfaceTypes = givenType.GetInterfaces().Where(it => it.IsGenericType).Select(it => it.GetGenericTypeDefinition());
      var interfaceType = interfaceTypes.FirstOrDefault(it => it == genericType);

      if (interfaceType != null)
        return true;

      Type baseType = givenType.BaseType;

      if (baseType == null) return false;

      return baseType.IsGenericType ?
          baseType.GetGenericTypeDefinition() == genericType : IsAssignableToGenericType(baseType, genericType);
    }

    /// <summary>
    /// Accepts an open or closed generic type and compares definitions, so a class X deriving from
    /// Base&lt;int&gt; matches Base&lt;string&gt;. GetGenericTypeDefinition throws when the type is
    /// not generic, which GetParentOfType avoids by calling this only when IsGenericType is true.
    /// </summary>
    public static bool IsDerivedFromGenericType(Type givenType, Type genericType)
    {
      Type baseType = givenType.BaseType;
      if (baseType == null) return false;

      return (baseType.IsGenericType &&
          baseType.GetGenericTypeDefinition() == genericType.GetGenericTypeDefinition()) ||
          IsDerivedFromGenericType(baseType, genericType);
    }

    /// <summary>
    /// Rejects null or empty text through assertions before wrapping it in a LiteralControl.
    /// </summary>
    internal static void Add(this ControlCollection collection, string literalText)
    {
      Assert.ArgumentNotNull(collection, "collection");
      Assert.ArgumentNotNullOrEmpty(literalText, "literalText");

      collection.Add(new LiteralControl() { Text =  literalText });
    }

    internal static void AddAt(this ControlCollection collection, int position, string literalText)
    {
      Assert.ArgumentNotNull(collection, "collection");
      Assert.ArgumentNotNullOrEmpty(literalText, "literalText");

      collection.AddAt(position, new LiteralControl() { Text =  literalText });
    }
  }

}

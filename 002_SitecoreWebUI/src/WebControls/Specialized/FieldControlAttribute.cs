/*
 * Attribute for classes or properties that holds a type name and arguments; one target may carry
 * several, and subclasses do not inherit it.
 */
using System;

namespace Sitecore.Web.UI.WebControls.Specialized
{
  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property, AllowMultiple = true, Inherited = false)]
  public class FieldControlAttribute : Attribute
  {
    #region Constructor

    #region Instance members

    public FieldControlAttribute(string typeName, params object[] arguments)
    {
      TypeName = typeName;
      // With no extra arguments, the params array is empty rather than null.
      Arguments = arguments;
    }

    #endregion Instance members

    #region Instance properties

    public string TypeName { get; set; }

    public object[] Arguments { get; set; }

    #endregion Instance properties

    #endregion Constructor
  }
}

/*
 * Reads and writes named attributes on any control. Controls that carry attributes use their own
 * attribute store. Other controls fall back to Page.Items under the key UniqueID plus the name, so
 * such values last only for the current request and are lost when the control has no page.
 * AddToAttribute builds on Has, Get and Set to append comma-separated values.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Sitecore.Diagnostics;

namespace Sitecore.Web.UI.WebControls.Extensions
{
  public static class ControlAttributeExtensions
  {
    public static void RemoveAttribute(this Control control, string name)
    {
      Assert.ArgumentNotNull(control, "control");
      Assert.ArgumentNotNullOrEmpty(name, "name");

      // Removal checks HtmlControl and WebControl, while the other methods check
      // IAttributeAccessor; any other attribute-carrying control falls through to the Page.Items
      // key.
      if (control as HtmlControl != null)
      {
        (control as HtmlControl).Attributes.Remove(name);
        return;
      }

      if (control as WebControl != null)
      {
        (control as WebControl).Attributes.Remove(name);
        return;
      }

      if (control.Page != null)
      {
        control.Page.Items.Remove(control.UniqueID + name);
      }
    }

    public static bool HasAttribute(this Control control, string name)
    {
      Assert.ArgumentNotNull(control, "control");
      Assert.ArgumentNotNullOrEmpty(name, "name");

      if (control is IAttributeAccessor)
      {
        // A null result counts as absent, but an empty string counts as present.
        return !((control as IAttributeAccessor).GetAttribute(name) == null);
      }

      return control.Page != null && control.Page.Items.Contains(control.UniqueID + name);
    }

    public static string GetAttribute(this Control control, string name)
    {

      Assert.ArgumentNotNull(control, "control");
      Assert.ArgumentNotNullOrEmpty(name, "name");

      if (control is IAttributeAccessor)
      {
        return (control as IAttributeAccessor).GetAttribute(name);
      }

      if (control.Page != null)
      {
        return (string)control.Page.Items[control.UniqueID + name];
      }

      return null;
    }

    public static void SetAttribute(this Control control, string name, string value)
    {

      Assert.ArgumentNotNull(control, "control");
      Assert.ArgumentNotNullOrEmpty(name, "name");

      if (control is IAttributeAccessor)
      {
        (control as IAttributeAccessor).SetAttribute(name, value);
        return;
      }

      if (control.Page != null)
      {
        // With no page and no attribute store, the value is dropped without notice.
        control.Page.Items[control.UniqueID + name] = value;
      }
    }

    /// <summary>
    /// Appends to the value with a comma, e.g. "a" plus "b" gives "a,b". An absent or empty
    /// attribute takes the value alone.
    /// </summary>
    internal static void AddToAttribute(this Control control, string name, string value)
    {
      if (!control.HasAttribute(name) || string.IsNullOrEmpty(control.GetAttribute(name)))
      {
        control.SetAttribute(name, value);
      }
      else
      {
        control.SetAttribute(name, string.Join(",", new[] { control.GetAttribute(name), value }));
      }
    }
  }
}

/*
 * Adds CSS classes to controls and renders a control to a string. AddClass goes through
 * ClassExtender. If the control has no UniqueID yet but sits on a page, ClassExtender defers the
 * change to the control's Init event. WebControls get their CssClass updated; other controls get
 * their class attribute updated through the attribute helpers.
 */
using System;
using System.IO;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using Sitecore.Diagnostics;

namespace Sitecore.Web.UI.WebControls.Extensions
{
  internal static class ControlExtension
  {
    private class ClassExtender
    {
      public static void Add(string className, Control control)
      {
        Assert.ArgumentNotNull(control, "control");
        Assert.ArgumentNotNullOrEmpty(className, "className");

        // The change waits for Init only when both hold; a control with no page is changed at
        // once.
        if (string.IsNullOrEmpty(control.UniqueID) && control.Page != null)
        {
          control.Init += (sender, args) => AddClass(className, control);
        }
        else
        {
          AddClass(className, control);
        }
      }

      private static string AddClasses(string defaultClass, string additionalClasses)
      {
        string classes = defaultClass;
        if (!string.IsNullOrEmpty(additionalClasses))
        {
          // The added classes are split on single spaces, and each one not already present is put
          // in front. Example: existing "a b" plus "c a" gives "c a b". Starting from empty, "x y"
          // gives "y x".
          foreach (string additionalClass in additionalClasses.Split(' '))
          {
            if (string.IsNullOrEmpty(classes))
            {
              classes = additionalClass;
            }
            else if (!classes.Split(' ').Contains(additionalClass))
            {
              classes = additionalClass + " " + classes;
            }
          }
        }
        return classes;
      }

      private static void AddClass(string className, Control control)
      {
        if (control as WebControl != null)
        {
          WebControl webControl = control as WebControl;
          // When CssClass is empty, the class attribute is used as the starting value, and the
          // result is written to CssClass.
          webControl.CssClass = AddClasses(string.IsNullOrEmpty(webControl.CssClass) ? webControl.Attributes["class"] : webControl.CssClass, className);
          return;
        }
        string classes = control.GetAttribute("class");
        control.SetAttribute("class", AddClasses(classes, className));
      }
    }

    public static void AddClass(this Control control, string className)
    {
      Assert.ArgumentNotNull(control, "control");
      Assert.ArgumentNotNullOrEmpty(className, "className");

      ControlExtension.ClassExtender.Add(className, control);
    }

    public static string RenderControl(this Control control)
    {
      Assert.ArgumentNotNull(control, "control");
      // The control must be on a page, which is asserted before rendering into a string writer.
      Assert.ArgumentNotNull(control.Page, "control.Page");

      var htmlTextWriter = new HtmlTextWriter(new StringWriter());
      control.RenderControl(htmlTextWriter);

      return htmlTextWriter.InnerWriter.ToString();
    }
  }
}

/*
 * While the page is parsed, replaces UpdatePanel tags with PopupUpdatePanel and ScriptManager tags
 * with PopupScriptManager. Other types pass through, and the match is on the exact type, so
 * subclasses keep their own type.
 */
namespace Sitecore.Web.UI.WebControls
{
  using System;
  using System.Collections;
  using System.Web.UI;

  public class PopupPageControlBuilder : FileLevelPageControlBuilder
  {
    public override Type GetChildControlType(string tagName, IDictionary attribs)
    {
      Type childControlType = base.GetChildControlType(tagName, attribs);

      if (childControlType == typeof(UpdatePanel))
      {
        childControlType = typeof(PopupUpdatePanel);
      }
      else if (childControlType == typeof(ScriptManager))
      {
        childControlType = typeof(PopupScriptManager);
      }

      return childControlType;
    }
  }
}

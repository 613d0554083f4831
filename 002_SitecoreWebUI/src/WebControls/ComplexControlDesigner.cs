/*
 * Shows a generic design-time placeholder instead of rendering the control itself.
 */
using System.Web.UI.Design;

namespace Sitecore.Web.UI.WebControls
{
  internal class ComplexControlDesigner : ControlDesigner
  {
    public override string GetDesignTimeHtml()
    {
      return this.CreatePlaceHolderDesignTimeHtml((string) null);
    }
  }
}

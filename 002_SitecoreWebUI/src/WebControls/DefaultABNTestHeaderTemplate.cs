/*
 * Default header template; it adds no controls.
 */
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Sitecore.Web.UI.WebControls
{
  public class DefaultABNTestHeaderTemplate : ITemplate
  {
    public void InstantiateIn(Control container)
    {
    }
  }
}

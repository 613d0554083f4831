/*
 * Action item collection whose name lookup first tries FullName, then falls back to Name, and
 * returns null when neither matches.
 */
#pragma warning disable 1591, 612

namespace Sitecore.Web.UI.WebControls
{
  using System.Linq;

  public class ActionItemCollection : ItemCollection<ActionItem>
  {
    public override ActionItem this[string name]
    {
      get
      {
        return this.OfType<ActionItem>().FirstOrDefault((i) => i.FullName == name) ??
               this.OfType<ActionItem>().FirstOrDefault((i) => i.Name == name);
      }
    }
  }
}

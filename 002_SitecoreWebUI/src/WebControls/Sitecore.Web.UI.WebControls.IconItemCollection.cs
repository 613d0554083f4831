/*
 * Icon collection whose string indexer returns the first item whose Name equals the argument, or
 * null.
 */
#pragma warning disable 1591, 612

namespace Sitecore.Web.UI.WebControls
{
  using System.Linq;

  public class IconItemCollection : ItemCollection<IconItem>
  {
    public override IconItem this[string name]
    {
      get
      {
        return this.FirstOrDefault((c) => c.Name == name);
      }
    }
  }
}

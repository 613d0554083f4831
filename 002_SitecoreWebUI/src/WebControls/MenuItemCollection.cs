/*
 * Collections for context and link items whose string indexer matches an item's FullName first and
 * then its Name, returning null when neither matches. Lookups therefore accept both the full names
 * MenuBase assigns and the plain bound names.
 */
namespace Sitecore.Web.UI.WebControls
{
  using System.Linq;

  public class ContextItemCollection : ItemCollection<ContextItem>
  {
    #region Public properties

    public override ContextItem this[string name]
    {
      get
      {
        return (this.FirstOrDefault(i => i.FullName == name) ?? this.FirstOrDefault(i => i.Name == name));
      }
    }

    #endregion Public properties
  }

  public class LinkItemCollection : ItemCollection<LinkItem>
  {
    #region Public properties

    public override LinkItem this[string name]
    {
      get
      {
        return (this.FirstOrDefault(i => i.FullName == name) ?? this.FirstOrDefault(i => i.Name == name));
      }
    }

    #endregion Public properties
  }
}

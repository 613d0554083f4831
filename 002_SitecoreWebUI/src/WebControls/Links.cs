/*
 * A menu of LinkItem entries that can be declared as inner markup or filled by data binding. Items
 * is created on first use and is the enumeration source. On external data binding the list is
 * cleared first, and each command the base class builds from a data object is appended. As a
 * result, bound items replace declared ones.
 */
namespace Sitecore.Web.UI.WebControls
{
  using System.Collections;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Web.UI;
  using Sitecore.StringExtensions;
  using Sitecore.Utils;
  using Sitecore.Web.UI.WebControls.Extensions;

  [ParseChildren(true, "Items"), PersistChildren(false), ToolboxData("<{0}:Menu runat=server /></{0}:Menu>")]
  public class Links : ActionMenuBase<LinkItem>
  {
    private LinkItemCollection menuItemCollection;

    [PersistenceMode(PersistenceMode.InnerDefaultProperty)]
    public virtual LinkItemCollection Items
    {
      get
      {
        // Created on first access, so Items is never null.
        return this.menuItemCollection ?? (this.menuItemCollection = new LinkItemCollection());
      }
    }

    [Themeable(false), DefaultValue((string)null)]
    public string Title
    {
        get { return base.Title; }

        set { base.Title = value; }
    }

    public override IEnumerator<LinkItem> GetEnumerator()
    {
        return this.Items.GetEnumerator();
    }

    protected override object BindDataModel(IEnumerable data)
    {
      // Without the clear, each external bind would append to the items already present.
      if (this.IsExternalDataBinding)
      {
        this.Items.Clear();
      }

      return base.BindDataModel(data);
    }

    protected override LinkItem BindMenuCommand(object dataObject)
    {
      var item = base.BindMenuCommand(dataObject);

      // Every bound command is kept in Items so enumeration and rendering see it.
      this.Items.Add(item);

      return item;
    }
  }
}

/*
 * Carries a menu item freshly built from data together with the source data object, both required
 * to be non-null, to ItemBound handlers.
 */
namespace Sitecore.Web.UI.WebControls
{
  using Sitecore.Diagnostics;
  using System;

  public class ItemBoundEventArgs<T> : EventArgs
  {
    #region Public properties

    public object DataItem
    {
      get;
      private set;
    }

    public T Item
    {
      get;
      private set;
    }

    #endregion Public properties

    public ItemBoundEventArgs(T item, object dataItem)
    {
      Assert.ArgumentNotNull(item, "item");
      Assert.ArgumentNotNull(dataItem, "dataItem");
      this.Item = item;
      this.DataItem = dataItem;
    }
  }
}

/*
 * Carries the menu item whose command was posted back to handlers of a menu's Click event.
 */
namespace Sitecore.Web.UI.WebControls
{
  using System;

  public class ItemClickedEventArgs<T> : EventArgs where T : MenuItem
  {
    #region Public properties

    public T Item
    {
      get;
      private set;
    }

    #endregion Public properties

    public ItemClickedEventArgs(T item)
    {
      this.Item = item;
    }
  }
}

/*
 * Event data for an icon click, carrying the clicked IconItem; the constructor asserts that the
 * icon is not null.
 */
#pragma warning disable 1591, 612

namespace Sitecore.Web.UI.WebControls
{
  using System;
  using Sitecore.Diagnostics;

  public class IconClickEventArgs : EventArgs
  {
    public IconClickEventArgs(IconItem iconID)
    {
      Assert.ArgumentNotNull(iconID, "iconID");

      this.Icon = iconID;
    }

    public IconItem Icon { get; private set; }
  }
}

using System;
using Sitecore.Diagnostics;

namespace Sitecore.Web.UI.WebControls
{
  /// <summary>
  /// Contains information about the RowBinding event.
  /// </summary>
  public class RowBindingEventArgs : EventArgs
  {
    /// <summary>
    /// A row is required; Cell on the derived args is not checked and may be null.
    /// </summary>
    public RowBindingEventArgs(DetailListRow row)
    {
      Assert.ArgumentNotNull(row, "row");

      Row = row;
    }

    public DetailListRow Row { get; private set; }
  }
}

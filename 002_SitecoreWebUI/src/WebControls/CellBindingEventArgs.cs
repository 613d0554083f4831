using Sitecore.Diagnostics;

namespace Sitecore.Web.UI.WebControls
{
  /// <summary>
  /// Contains information about the CellBinding event.
  /// </summary>
  public class CellBindingEventArgs : RowBindingEventArgs
  {
    /// <summary>
    /// The row is checked by the base constructor; the cell is stored as given.
    /// </summary>
    public CellBindingEventArgs(DetailListRow row, DetailListCell cell) : base(row)
    {
      Cell = cell;
    }

    public DetailListCell Cell { get; private set; }
  }
}

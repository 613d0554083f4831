/*
 * Event data that names a row by its id; the constructor asserts that the id is neither null nor
 * empty.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Sitecore.Web.UI.WebControls
{
  public class RowEventArgs : EventArgs
  {
    public RowEventArgs(string rowId)
    {
      Sitecore.Diagnostics.Assert.ArgumentNotNullOrEmpty(rowId, "rowId");
      RowId = rowId;
    }

    public string RowId { get; private set; }
  }
}

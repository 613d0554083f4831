/*
 * Holds the cells of one row and finds a cell either by its Column object or by column name,
 * returning the first match or null when none matches.
 */
using System.Collections.ObjectModel;
using System.Linq;

namespace Sitecore.Web.UI.WebControls
{
  public class DetailListCellCollection : Collection<DetailListCell>
  {
    public DetailListCell this[Column column]
    {
      get
      {
        return Items.FirstOrDefault(cell => cell.Column == column);
      }
    }

    public DetailListCell this[string columnName]
    {
      get
      {
        return Items.FirstOrDefault(cell => cell.Column.Name == columnName);
      }
    }
  }
}

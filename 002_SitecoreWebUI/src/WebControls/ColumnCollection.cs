using System.Linq;
using System.Web.UI;
using Sitecore.Utils;

namespace Sitecore.Web.UI.WebControls
{
  /// <summary>
  /// Represents the controls column defintion collection
  /// </summary>
  [ParseChildren(true, "Items")]
  [PersistChildren(false)]
  public class ColumnCollection : ItemCollection<Column>
  {
    /// <summary>
    /// Gets a <see cref="Column"/> with the specified name.
    /// </summary>
    /// <value>
    /// Column with the specified name.
    /// </value>
    public override Column this[string name]
    {
      get
      {
        // Returns the first column with that exact, case-sensitive name, or null.
        return this.FirstOrDefault(c => c.Name == name);
      }
    }

    public bool Contains(string[] columnNames)
    {
      // Null or empty names are dropped first, so an all-empty array counts as contained.
      return columnNames.Compact().All(columnName => this.FirstOrDefault(c => c.Name == columnName) != null);
    }
  }
}

namespace Sitecore.Web.UI.WebControls
{
  using System.Linq;

  /// <summary>
  /// The data field collection.
  /// </summary>
  public class DataFieldCollection : ItemCollection<DataField>
  {
    /// <summary>
    /// Gets the <see cref="DataField"/> with the specified name.
    /// </summary>
    public override DataField this[string name]
    {
      // Looks up a field by Title rather than by data field name. Returns null when no title
      // matches, and the first match when several do.
      get { return this.FirstOrDefault(f => f.Title == name); }
    }
  }
}

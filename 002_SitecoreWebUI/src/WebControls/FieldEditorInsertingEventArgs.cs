namespace Sitecore.Web.UI.WebControls
{
  using System.Collections.Specialized;
  using System.ComponentModel;

  /// <summary>
  /// The field editor inserting event args.
  /// </summary>
  public class FieldEditorInsertingEventArgs : CancelEventArgs
  {
    #region Fields

    /// <summary>
    /// The values.
    /// </summary>
    private IOrderedDictionary values;
    #endregion

    #region Public

    /// <summary>
    /// Gets the values.
    /// </summary>
    public IOrderedDictionary Values
    {
      // Filled with field values, including keys, before handlers run. Handlers may edit them
      // before the insert.
      get { return this.values ?? (this.values = new OrderedDictionary()); }
    }
    #endregion
  }
}

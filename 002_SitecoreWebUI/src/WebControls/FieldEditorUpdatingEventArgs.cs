namespace Sitecore.Web.UI.WebControls
{
  using System.Collections.Specialized;

  /// <summary>
  /// The field editor updating event args.
  /// </summary>
  public class FieldEditorUpdatingEventArgs : FieldEditorDeletingEventArgs
  {
    #region Fields

    /// <summary>
    /// The values.
    /// </summary>
    private IOrderedDictionary values;
    #endregion

    #region Public

    /// <summary>
    /// Gets the new values.
    /// </summary>
    public IOrderedDictionary NewValues
    {
      // Filled with key and non-key field values before Updating handlers run; edits here reach
      // the view.
      get { return this.values ?? (this.values = new OrderedDictionary()); }
    }
    #endregion
  }
}

namespace Sitecore.Web.UI.WebControls
{
  using System.Collections.Specialized;
  using System.ComponentModel;

  /// <summary>
  /// The field editor deleting event args.
  /// </summary>
  public class FieldEditorDeletingEventArgs : CancelEventArgs
  {
    #region Fields

    /// <summary>
    /// The keys.
    /// </summary>
    private IOrderedDictionary keys;

    /// <summary>
    /// The old values.
    /// </summary>
    private IOrderedDictionary oldValues;
    #endregion

    #region Public

    /// <summary>
    /// Gets the keys.
    /// </summary>
    public IOrderedDictionary Keys
    {
      // Created on first access. During Deleting, handlers may edit these before they go to the
      // view.
      get { return this.keys ?? (this.keys = new OrderedDictionary()); }
    }

    /// <summary>
    /// Gets the old values.
    /// </summary>
    public IOrderedDictionary OldValues
    {
      get { return this.oldValues ?? (this.oldValues = new OrderedDictionary()); }
    }
    #endregion
  }
}

namespace Sitecore.Web.UI.WebControls
{
  using System;
  using System.Collections.Specialized;

  /// <summary>
  /// The field editor updated event args.
  /// </summary>
  public class FieldEditorUpdatedEventArgs : FieldEditorDeletedEventArgs
  {
    #region Fields

    /// <summary>
    /// The values.
    /// </summary>
    private IOrderedDictionary values;
    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="FieldEditorUpdatedEventArgs"/> class.
    /// </summary>
    /// <param name="affectedRows">The affected rows.</param>
    /// <param name="exception">The exception.</param>
    public FieldEditorUpdatedEventArgs(int affectedRows, Exception exception)
        : base(affectedRows, exception)
    {
    }
    #endregion

    #region Public

    /// <summary>
    /// Gets the new values.
    /// </summary>
    public IOrderedDictionary NewValues
    {
      // Inherits Keys, OldValues and the exception-handling rules from the deleted args. Holds the
      // values sent to the update.
      get { return this.values ?? (this.values = new OrderedDictionary()); }
    }
    #endregion
  }
}

namespace Sitecore.Web.UI.WebControls
{
  using System;
  using System.Collections.Specialized;

  /// <summary>
  /// The field editor deleted event args.
  /// </summary>
  public class FieldEditorDeletedEventArgs : EventArgs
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

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="FieldEditorDeletedEventArgs"/> class.
    /// </summary>
    /// <param name="affectedRows">The affected rows.</param>
    /// <param name="exception">The exception.</param>
    public FieldEditorDeletedEventArgs(int affectedRows, Exception exception)
    {
      // AffectedRows and Exception come from the data source view's callback. Exception is null on
      // success.
      this.AffectedRows = affectedRows;
      this.Exception = exception;
    }
    #endregion

    #region Public

    /// <summary>
    /// Gets the affected rows.
    /// </summary>
    public int AffectedRows
    {
      get;
      private set;
    }

    /// <summary>
    /// Gets the exception.
    /// </summary>
    public Exception Exception
    {
      get;
      private set;
    }

    /// <summary>
    /// Gets or sets a value indicating whether exception handled.
    /// </summary>
    public bool ExceptionHandled
    {
      // A handler sets this to true to stop a non-null Exception from being rethrown; the control
      // then rebinds as on success.
      get;
      set;
    }

    /// <summary>
    /// Gets the keys.
    /// </summary>
    public IOrderedDictionary Keys
    {
      // Created on first access, so it is never null and callers can add to it or copy into it.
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

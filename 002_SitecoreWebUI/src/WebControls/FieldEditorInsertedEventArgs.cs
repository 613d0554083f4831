namespace Sitecore.Web.UI.WebControls
{
  using System;
  using System.Collections.Specialized;

  /// <summary>
  /// The field editor inserted event args.
  /// </summary>
  public class FieldEditorInsertedEventArgs : EventArgs
  {
    #region Fields

    /// <summary>
    /// The values.
    /// </summary>
    private IOrderedDictionary values;
    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="FieldEditorInsertedEventArgs"/> class.
    /// </summary>
    /// <param name="affectedRows">The affected rows.</param>
    /// <param name="exception">The exception.</param>
    public FieldEditorInsertedEventArgs(int affectedRows, Exception exception)
    {
      // Exception is null when the insert succeeded.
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
      // Setting this to true after a failure stops the exception from being rethrown and triggers
      // a rebind.
      get;
      set;
    }

    /// <summary>
    /// Gets the values.
    /// </summary>
    public IOrderedDictionary Values
    {
      // Holds a copy of the values sent to the insert. Created on first access.
      get { return this.values ?? (this.values = new OrderedDictionary()); }
    }
    #endregion
  }
}

using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Web.UI.WebControls;
using Sitecore;
using Sitecore.Diagnostics;
using Sitecore.Utils;
using Sitecore.Web.UI.WebControls.Extensions;

namespace Sitecore.Web.UI.WebControls
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Globalization;
  using System.IO;
  using System.Web.UI;
  using System.Web.UI.WebControls;
  using Newtonsoft.Json.Linq;
  using Sitecore.Diagnostics;
  using Sitecore.Globalization;
  using Sitecore.Serialization;
  using Sitecore.StringExtensions;
  using Sitecore.Web.Configuration;
  using Sitecore.Web.UI.Validation;
  using Sitecore.Web.UI.WebControls;
  using Sitecore.Web.UI.WebControls.Extensions;

  /// <summary>
  /// Represents the data view web server control.
  /// </summary>
  [System.Web.UI.ParseChildren(true, "Columns")]
  [System.ComponentModel.Designer(typeof(ComplexControlDesigner))]
  [System.Web.UI.ToolboxData("<{0}:DetailList runat=server /><Columns></Columns></{0}:DetailList>")]
  [PersistChildren(false)]
  public class DetailList : StateDataBoundControl, IActionsContainer
  {
    #region Private Fields

    /// <summary>
    /// Validation field.
    /// </summary>
    private System.Web.UI.WebControls.TextBox validationField;

    /// <summary>
    /// Column collection.
    /// </summary>
    private ColumnCollection columnCollection;

    /// <summary>
    /// Row collection.
    /// </summary>
    private DetailListRowCollection rowCollection;

    /// <summary>
    /// Validation Engines collection.
    /// </summary>
    private ValidationEngineCollection validaitonEngines;

    /// <summary>
    /// Actions.
    /// </summary>
    private Actions menu;

    /// <summary>
    /// Contains row id. Inroduced  to support context menu, which could react on hover element (i.e. not selected ones).
    /// </summary>
    private string tempRowId;

    /// <summary>
    /// Data key names.
    /// </summary>
    private string[] dataKeyNames;
    #endregion Private Fields
    #region Constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="DetailList"/> class.
    /// </summary>
    public DetailList()
    {
      // Base state is reset for the grid; the "grid" class is added to the element.
      this.AddClass("grid");
      this.PageIndex = 0;
      this.LoadDataWith = LoadMode.ElementScroll;
      this.SortDirection = SortDirection.Ascending;
      // This goes through the SelectedRows setter, which rewrites the whole Settings string.
      this.SelectedRows = Enumerable.Empty<string>().ToArray();
      // This hidden column receives each row's data key during binding. It is appended to Columns
      // only when first needed.
      this.KeyColumn = new Column { Name = "ScAggregatedKeyColumn", Hidden = true };
    }
    #endregion Constructor

    #region Events

    /// <summary>
    /// Represents the method that handles the <see cref="CellBinding"/> event of the row collection.
    /// </summary>
    public event EventHandler<CellBindingEventArgs> CellBinding;

    /// <summary>
    /// Represents the method that handles the <see cref="RowBinding"/> event of the row collection.
    /// </summary>
    public event EventHandler<RowBindingEventArgs> RowBinding;

    /// <summary>
    /// Represents the method that handles the <see cref="RowClicked"/> event of the row collection.
    /// </summary>
    public event EventHandler<RowEventArgs> RowClicked;

    /// <summary>
    /// Fires when the data rows of the grid view were changed.
    /// </summary>
    public event EventHandler<EventArgs> SelectedRowsChanged;
    #endregion Events

    #region Properties

    /// <summary>
    /// Gets TextBox for holding validation message.
    /// </summary>
    /// <value>The validation field.</value>
    public System.Web.UI.WebControls.TextBox ValidationField
    {
      // Created on first access.
      get { return this.validationField ?? (this.validationField = new System.Web.UI.WebControls.TextBox() { ID = "Validate" }); }
    }

    /// <summary>
    /// Gets or sets the columns.
    /// </summary>
    /// <value>The columns.</value>
    [System.Web.UI.PersistenceMode(PersistenceMode.InnerProperty)]
    [System.ComponentModel.MergableProperty(false)]
    [DefaultValue(null)]
    [System.ComponentModel.Category(@"Columns")]
    public ColumnCollection Columns
    {
      get { return this.columnCollection ?? (this.columnCollection = new ColumnCollection()); }
    }

    /// <summary>
    /// Gets the rows.
    /// </summary>
    /// <value>The rows.</value>
    public DetailListRowCollection Rows
    {
      get { return this.rowCollection ?? (this.rowCollection = new DetailListRowCollection()); }
    }

    /// <summary>
    /// Gets or sets the names of the data key fields.
    /// </summary>
    /// <returns>An array of key field names.</returns>
    [System.ComponentModel.TypeConverter(typeof(System.Web.UI.WebControls.StringArrayConverter))]
    public string[] DataKeyNames
    {
      get
      {
        if (this.dataKeyNames != null)
        {
          // Copies are returned and stored so callers cannot change the array held here.
          return (this.dataKeyNames.Clone() as string[]) ?? new string[0];
        }
        return new string[0];
      }

      set
      {
        this.dataKeyNames = value != null ? (string[])value.Clone() : null;
      }
    }

    [System.ComponentModel.Browsable(false)]
    public string HoveredRow
    {
      // The hovered row is the fourth comma field of Settings. It is empty when the field is
      // absent.
      get { return this.Settings.Split(',').ElementAtOrDefault(3) ?? string.Empty; }
    }

    /// <summary>
    /// Gets or sets the load data with mode.
    /// </summary>
    /// <value>The load data with mode.</value>
    [System.ComponentModel.DefaultValue(LoadMode.ElementScroll)]
    public LoadMode LoadDataWith { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether [multiselect].
    /// </summary>
    /// <value><c>true</c> if [multiselect]; otherwise, <c>false</c>.</value>
    public bool Multiselect { get; set; }

    /// <summary>
    /// Gets or sets the row num.
    /// </summary>
    /// <value>The row num.</value>
    [DefaultValue(6)]
    public int RowNum { get; set; }

    /// <summary>
    /// Gets or sets the selected rows.
    /// </summary>
    /// <value>The selected rows.</value>
    [System.ComponentModel.Browsable(false)]
    [System.ComponentModel.TypeConverter(typeof(System.Web.UI.WebControls.StringArrayConverter))]
    public string[] SelectedRows
    {
      get
      {
        // Selected row ids are every field from the fifth onward.
        return this.Settings.Split(',').Skip(4).ToArray();
      }

      set
      {
        Assert.ArgumentNotNull(value, "value");
        // Layout written: page index, sort column, direction, an empty hovered-row field, then the
        // ids.
        IEnumerable<string> parameters = new[]
                                         {
                                           this.PageIndex.ToString(CultureInfo.InvariantCulture),
                                           this.SortColumn,
                                           this.SortDirection == System.Web.UI.WebControls.SortDirection.Ascending ? "asc" : "desc",
                                           string.Empty
                                         };
        // Braces are trimmed from ids, so "{A1}" becomes "A1". A repeated id is dropped; the fixed
        // fields stay in place.
        parameters = parameters.Concat(value.Compact().Select(s => s.Trim('{', '}')).Distinct());

        this.Settings = string.Join(",", parameters.ToArray());
      }
    }

    /// <summary>
    /// Gets the validation engines.
    /// </summary>
    /// <value>The validation engines.</value>
    public ValidationEngineCollection ValidationEngines
    {
      get
      {
        return this.validaitonEngines ?? Sitecore.Web.UI.Validation.ValidationEngines.Engines;
      }

      set
      {
        Assert.ArgumentNotNull(value, "value");
        this.validaitonEngines = value;
      }
    }

    /// <summary>
    /// Gets or sets the ID of the data source that provides the actions data for the grid.
    /// </summary>
    /// <returns>The ID of a control of type <see cref="T:System.Web.UI.DataSourceControl"/> that represents the data source the grid should use. The default is null.</returns>
    [System.Web.UI.IDReferenceProperty(typeof(DataSourceControl))]
    [DefaultValue(null)]
    public string ActionsDataSourceID { get; set; }

    private Column KeyColumn { get; set; }
    #endregion

    #region Public Methods

    /// <summary>
    /// Creates the row.
    /// </summary>
    /// <param name="dataItem">The data item.</param>
    public DetailListRow CreateRow(object dataItem)
    {
      return new DetailListRow(this, this.Columns, dataItem);
    }

    /// <summary>
    /// Adds the row.
    /// </summary>
    /// <param name="detailListRow">The detail list row.</param>
    public void AddRow(DetailListRow detailListRow)
    {
      this.Rows.Add(detailListRow);
    }

    public override void RaisePostBackEvent(string eventArgument)
    {
      if (string.IsNullOrEmpty(eventArgument))
      {
        // An empty argument is a data request. The JSON page is built from the request's page,
        // rows, sidx and sord, then handling stops.
        var data = this.ReadPage(this.Page.Request["page"], this.Page.Request["rows"], this.Page.Request["sidx"], this.Page.Request["sord"]);
        this.Page.Response.SendJson(data.ToJson());

        return;
      }

      // Split only on the first colon, so "click:a:b" gives "click" and "a:b".
      string[] handling = eventArgument.Split(new[] { ':' }, 2, StringSplitOptions.RemoveEmptyEntries);
      if (handling.Length == 2)
      {
        switch (handling[0])
        {
          case "change":
            {
              // A selection change raises RowClicked first, then SelectedRowsChanged.
              this.InvokeRowClicked(new RowEventArgs(handling[1]));
              this.InvokeSelectedRowsChanged(new EventArgs());
              break;
            }

          case "click":
            {
              this.InvokeRowClicked(new RowEventArgs(handling[1]));
              break;
            }
        }
      }

      // A reload rebinds from the request parameters and asks the script manager to refresh this
      // control.
      if (eventArgument == "reload")
      {
        this.ReadPage(this.Page.Request["page"], this.Page.Request["rows"], this.Page.Request["sidx"], this.Page.Request["sord"]);
        System.Web.UI.ScriptManager.GetCurrent(this.Page).UpdateControl(this);
      }
    }

    /// <summary>
    /// Gets the actions control.
    /// </summary>
    /// <returns>Actions control</returns>
    public Actions GetActionsControl()
    {
      // The menu is created once, and only when an actions data source is set; otherwise the
      // result is null.
      if (this.menu == null && !string.IsNullOrEmpty(this.ActionsDataSourceID))
      {
        this.menu = new Actions { DataSourceID = this.ActionsDataSourceID, ID = this.ID + "Menu" };
      }

      return this.menu;
    }

    /// <summary>
    /// Binds the data source to the control.
    /// </summary>
    public override void DataBind()
    {
      // OnInit and OnPagePreLoad clear this flag, so a normal page cycle does not bind; ReadPage
      // sets it to force binding.
      if (!this.RequiresDataBinding)
      {
        return;
      }

      base.DataBind();
    }
    #endregion Public Methods
    #region Protected Methods

    /// <summary>
    /// Extracts the values from a data source and stores them in a list.
    /// </summary>
    /// <param name="data">The data source that the values are retrieved from.</param>
    /// <returns>
    /// An <see cref="T:System.Collections.IEnumerable"/> that represents the values extracted from the data source.
    /// </returns>
    protected override object BindDataModel(IEnumerable data)
    {
      Assert.ArgumentNotNull(data, "data");
      // A temporary "Validate" textbox exists only while rows bind and is removed before
      // returning.
      var validationControl = new System.Web.UI.WebControls.TextBox { ID = "Validate" };
      this.Controls.Add(validationControl);
      var args = this.CreateDataSourceSelectArguments();

      var enumerable = data.OfType<object>();
      // MaximumRows of 0 means the source did not page the data, so the current page is cut out in
      // memory.
      if (args.MaximumRows == 0)
      {
        enumerable = enumerable.Skip(this.PageIndex * this.PageSize).Take(this.PageSize).ToArray();
      }

      this.EnsureKeyColumn();
      this.Rows.Clear();
      // A list is used so IndexOf can find each item's position for action states.
      var dataItems = enumerable as List<object> ?? enumerable.ToList();
      foreach (var dataItem in dataItems)
      {
        var row = this.CreateRow(dataItem);
        // Row and cell binding handlers are passed to every row so subscribers see each one.
        row.RowBinding += this.RowBinding;
        row.CellBinding += this.CellBinding;
        row.DataBind();

        var key = string.Empty;
        if (row.DataKeys.Values != null)
        {
          if (row.DataKeys.Values.Count == 1)
          {
            key = row.DataKeys.Value.ToString();
          }
          else if (row.DataKeys.Values.Count > 1)
          {
            key = string.Join("|", row.DataKeys.Values.Values.Cast<object>());
          }
        }

        // The row's data key is stored in the hidden key column; a row without keys gets an empty
        // string.
        row[this.KeyColumn].Value = key;
        this.AddRow(row);
      }

      // Per row, the JSON holds the cell values, validation entries (null when no cell has a
      // message), CSS classes (null when none) and action states.
      var data22 = Rows.Select(row => new { row, cells = row.Cells }).Select(a => new
      {
        cell = a.cells.Select(c => c.Value),
        validation = a.cells.All(c => string.IsNullOrEmpty(c.ValidationMessage)) ? null : a.cells.Select(c => new JRaw("{{\"{0}\":{1}}}".FormatWith(c.ValueValidation.ToString().ToLower(), c.ValidationMessage.ToJson()))),
        cellclasses = a.cells.All(c => string.IsNullOrEmpty(c.ClassName)) ? null : a.cells.Select(c => c.ClassName),
        actions = this.GetActionsStates(a.cells.Select(c => c.Value), dataItems.IndexOf(a.row.DataItem))
      });
      this.Controls.Remove(validationControl);

      // Totals are estimated, not counted. A full page implies one more page: index 0 with 20 of
      // 20 rows gives total 2, and 5 rows gives total 1.
      return new { rows = data22.ToArray(), page = this.PageIndex + 1, total = this.Rows.Count() < this.PageSize ? this.PageIndex + 1 : this.PageIndex + 2, records = this.Rows.Count() < this.PageSize ? this.PageIndex + 1 : this.PageIndex + 2 };
    }

    /// <summary>
    /// When overridden in a derived class, creates the arguments to pass to the <see cref="M:System.Web.UI.DataBoundControl.PerformSelect"/> method.
    /// </summary>
    /// <returns>
    /// The arguments to pass to the <see cref="M:System.Web.UI.DataBoundControl.PerformSelect"/> method.
    /// </returns>
    protected override DataSourceSelectArguments CreateDataSourceSelectArguments()
    {
      var args = base.CreateDataSourceSelectArguments();
      var view = this.GetData();

      // The expression takes the form "Name DESC" or "Name ASC". It is only set when the view can
      // sort and a column is chosen.
      if (view.CanSort && !string.IsNullOrEmpty(this.SortColumn) && this.SortDirection == System.Web.UI.WebControls.SortDirection.Descending)
      {
        args.SortExpression = this.SortColumn + " DESC";
      }
      else if (view.CanSort && !string.IsNullOrEmpty(this.SortColumn) && this.SortDirection == System.Web.UI.WebControls.SortDirection.Ascending)
      {
        args.SortExpression = this.SortColumn + " ASC";
      }
      else
      {
        args.SortExpression = string.Empty;
      }

      return args;
    }

    /// <summary>
    /// Raises the <see cref="E:RowClicked"/> event.
    /// </summary>
    /// <param name="e">The <see cref="Sitecore.Web.UI.WebControls.RowEventArgs"/> instance containing the event data.</param>
    protected void InvokeRowClicked(RowEventArgs e)
    {
      var handler = this.RowClicked;
      if (handler != null)
      {
        handler(this, e);
      }
    }

    /// <summary>
    /// Raises the <see cref="E:SelectedRowsChanged"/> event.
    /// </summary>
    /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    protected void InvokeSelectedRowsChanged(EventArgs e)
    {
      var handler = this.SelectedRowsChanged;
      if (handler != null)
      {
        handler(this, e);
      }
    }

    /// <summary>
    /// Raises the <see cref="E:System.Web.UI.Control.Init"/> event. This method notifies the server control that it should perform actions common to each instance of the control one time only, during control initialization.
    /// </summary>
    /// <param name="e">An <see cref="T:System.EventArgs"/> object that contains the event data.</param>
    protected override void OnInit(EventArgs e)
    {
      this.EnableViewState = false;
      base.OnInit(e);

      this.InitActions();
      // Cleared so that only an explicit ReadPage causes binding.
      this.RequiresDataBinding = false;
    }

    /// <summary>
    /// Handles the <see cref="E:System.Web.UI.Control.PreLoad"/> event for the <see cref="T:System.Web.UI.Page"/> object.
    /// </summary>
    /// <param name="sender">The <see cref="T:System.Web.UI.Page"/> object.</param>
    /// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
    protected override void OnPagePreLoad(object sender, EventArgs e)
    {
      base.OnPagePreLoad(sender, e);
      this.RequiresDataBinding = false;
    }

    /// <summary>
    /// Raises the <see cref="E:System.Web.UI.Control.Load"/> event.
    /// </summary>
    /// <param name="e">The <see cref="T:System.EventArgs"/> object that contains the event data.</param>
    protected override void OnLoad(EventArgs e)
    {
      if ((this.Page != null) && this.Page.IsPostBack)
      {
        // Empty entries are kept, so an empty sort column stays in its place. Page size always comes
        // from the request's "rows".
        var properties = this.Settings.Split(',');
        if (properties.Length > 2)
        {
          this.RestoreParameters(properties[0] ?? this.Page.Request["page"], this.Page.Request["rows"], properties[1] ?? this.Page.Request["sidx"], properties[2] ?? this.Page.Request["sord"] ?? "asc");
        }
      }
    }

    /// <summary>
    /// Raises the <see cref="E:PreRender"/> event.
    /// </summary>
    /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    protected override void OnPreRender(EventArgs e)
    {
      base.OnPreRender(e);

      // A missing attribute is normalized to an empty string.
      this.Attributes[Constants.UpdateControlsAttributeKey] = string.IsNullOrEmpty(this.Attributes[Constants.UpdateControlsAttributeKey]) ? string.Empty : this.Attributes[Constants.UpdateControlsAttributeKey];

      System.Web.UI.ScriptManager.GetCurrent(this.Page).RegisterGridScripts(this);
    }

    /// <summary>
    /// When overridden in a derived class, writes the content of a server control to a provided <see cref="T:System.Web.UI.HtmlTextWriter"/> object, which writes the content to be rendered on the client.
    /// </summary>
    /// <param name="writer">The <see cref="T:System.Web.UI.HtmlTextWriter"/> object that receives the server control content.</param>
    protected override void Render(HtmlTextWriter writer)
    {
      Assert.ArgumentNotNull(writer, "writer");

      // No startup script is registered when rendering to a discarded writer.
      if (writer.InnerWriter != TextWriter.Null)
      {
        this.RegisterGridStartupScript();
      }

      base.Render(writer);
    }
    #endregion Protected Methods
    #region Private Methods

    /// <summary>
    /// Ensures the key column.
    /// </summary>
    private void EnsureKeyColumn()
    {
      if (!this.Columns.Contains(this.KeyColumn))
      {
        this.Columns.Add(this.KeyColumn);
      }
    }

    /// <summary>
    /// Registers the grid startup script.
    /// </summary>
    private void RegisterGridStartupScript()
    {
      var actions = this.GetActionsControl();
      this.EnsureKeyColumn();

      // Scroll loading always uses at least 6 rows.
      if (this.LoadDataWith == LoadMode.ElementScroll && this.RowNum < 6)
      {
        this.RowNum = 6;
      }

      var builder = new ScriptBuilder()
          .Selector("#{0}", this.ClientID)
          .Method("grid")
          .Option("headertitles", true);

      // Each option with a predicate is written only when that predicate is true, which keeps
      // defaults out of the script.
      builder.Option("multiselect", this.Multiselect, v => v)
          .Option("name", this.UniqueID)
          .Option("page", this.PageIndex, v => v >= 0)
          .Option("selected", string.Join(",", this.SelectedRows), v => this.SelectedRows.Any())
          .Option("height", this.Height.Value, v => !this.Height.IsEmpty)
          .Option("width", this.Width.Value, v => !this.Width.IsEmpty)
          .Option("autopostback", !(this.RowClicked.IsEmpty() && this.SelectedRowsChanged.IsEmpty()), v => v)
          .Option(
              "sortorder", 
              this.SortDirection == System.Web.UI.WebControls.SortDirection.Ascending ? "asc" : "desc", 
              v => v != "asc")
          .Option("sortname", this.SortColumn, v => !string.IsNullOrEmpty(this.SortColumn))
          .Option("viewMode", (int)this.LoadDataWith, v => v != (int)LoadMode.ElementScroll)
          .Option("rowNum", this.RowNum.ToString(CultureInfo.InvariantCulture))
          .Option("actionsid", actions != null ? actions.ClientID : string.Empty, v => !string.IsNullOrEmpty(v))
          .Option("texts", new { loading = Translate.Text("There are no records to view") }.ToJson(), null, true)
          .StartArray("colModel")
          .ForEach(
              this.Columns, 
              (b, c) =>
              {
                    // One colModel entry per column; the key column is flagged with key true.
                    b.Argument(null)
                    .Option("name", (c.Title ?? string.Empty).Translate())
                    .Option("formatter", c.Formatter.ToString().ToLower(), v => c.Formatter != Formatter.None)
                    .Option("index", c.Name)
                    .Option("key", true, v => c == this.KeyColumn)
                    .Option("sortable", c.Sortable)
                    .Option("hidden", c.Hidden, v => v)
                    .Option("align", c.Alignment.ToString().ToLower(), v => c.Alignment != TextAlignment.Left);

                // Column attributes with non-empty values pass through as extra options.
                foreach (var key in c.Attributes.Keys.OfType<string>())
                {
                    b.Option(key, c.Attributes[key], v => !string.IsNullOrEmpty(v));
                }
              })
          .EndArray();

      System.Web.UI.ScriptManager.GetCurrent(this.Page).RegisterStartupScript(builder.ToString(), this);
    }

    private void InitActions()
    {
      var actions = this.GetActionsControl();
      if (actions != null)
      {
        // An empty marker attribute is set; OnPreRender keeps it empty.
        this.Attributes[Constants.UpdateControlsAttributeKey] = string.Empty;
        this.Controls.Add(actions);
        actions.DataBind();
        // Supplies the rows that the actions apply to.
        actions.RequireModel += this.SetContextModel;
      }
    }

    private void SetContextModel(object sender, RequireModelEventArgs e)
    {
       // Order of choice: the row being evaluated by GetActionsStates, then the hovered row, then
       // the selected rows.
       var rowID = this.tempRowId;
        if (string.IsNullOrEmpty(rowID))
        {
            rowID = this.HoveredRow;
        }
        e.SetModel(string.IsNullOrEmpty(rowID) ? this.SelectedRows : new[] { rowID });
    }

    private IEnumerable<int> GetActionsStates(IEnumerable<string> values, int index)
    {
      var actions = this.GetActionsControl();
      IEnumerable<int> result = null;
      if (actions != null)
      {
        // Without a key column, the row id is its absolute index: position 3 with start row 40
        // gives "43".
        var keyColumn = this.Columns.FirstOrDefault(c => c.Key);
        var mainValue = keyColumn != null ? values.ElementAt(this.Columns.IndexOf(keyColumn)) : (index + base.CreateDataSourceSelectArguments().StartRowIndex).ToString(CultureInfo.InvariantCulture);
        // Set only while the action states are read, so RequireModel sees this row.
        this.tempRowId = mainValue;
        result = actions.Items.Select(i => i.State).Cast<int>().ToArray();
        this.tempRowId = null;
      }

      // Null when the grid has no actions.
      return result;
    }
    #endregion Private Methods
  }
}

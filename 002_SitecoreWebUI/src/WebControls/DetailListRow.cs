/*
 * Builds and binds one row of a detail list. The constructor creates one cell per column, in
 * column order. DataBind raises RowBinding once, then for each column raises CellBinding, reads
 * the column's value from the data item, cleans it, runs validators, records key values and stores
 * the rendered result in the cell. Validation runs through the list's shared ValidationField, so
 * rows and columns reuse that field one value at a time. DataKeys holds only the values of columns
 * marked as keys, and it is set only after DataBind has run.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using Microsoft.Security.Application;
using Sitecore.Data;
using Sitecore.Utils;
using Sitecore.Web.UI.Validation;
using IValidator = Sitecore.Web.UI.Validation.IValidator;
using ValidatorCollection = Sitecore.Web.UI.Validation.ValidatorCollection;

namespace Sitecore.Web.UI.WebControls
{
  public class DetailListRow : DataBoundControl, IDataItemContainer, INamingContainer
  {
    private readonly DetailList detailList;
    private readonly ColumnCollection columnCollection;
    private readonly DetailListCellCollection cellCollection;

    public DetailListRow(DetailList detailList, ColumnCollection columnCollection, object dataItem)
    {
      this.detailList = detailList;
      this.columnCollection = columnCollection;

      this.DataItem = dataItem;

      this.cellCollection = new DetailListCellCollection();

      foreach (Column column in columnCollection)
      {
        cellCollection.Add(new DetailListCell(column));
      }
    }

    public DetailList DetailList
    {
      get { return detailList; }
    }

    public ColumnCollection Columns
    {
      get { return columnCollection; }
    }

    public DataKey DataKeys { get; private set; }

    public DetailListCellCollection Cells
    {
      get { return cellCollection; }
    }

    public object DataItem { get; private set; }
    /// <summary>
    /// Both indexes report 0 whatever the row's position in the list.
    /// </summary>
    public int DataItemIndex { get { return 0; } }
    public int DisplayIndex { get { return 0; } }

    public DetailListCell this[int i]
    {
      get { return cellCollection[i]; }
    }

    public DetailListCell this[Column column]
    {
      get { return cellCollection[column]; }
    }

    public override void DataBind()
    {
      // Raised before any cell is bound, so handlers see cells that have no values yet.
      this.InvokeRowBinding(new RowBindingEventArgs(this));

      var dataKeys = new OrderedDictionary();

      foreach (Column column in this.Columns)
      {
        // Raised before the value is read; a ClassName a handler sets on the cell survives,
        // because it is merged with the column's class below.
        this.InvokeCellBinding(new CellBindingEventArgs(this, this[column]));

        string value = this.GetValue(column.Name, this.DataItem);

        // Only values that pass ID.IsID lose their surrounding braces; other values keep them.
        if (!String.IsNullOrEmpty(value) && Sitecore.Data.ID.IsID(value))
        {
          value = value.Trim('{', '}');
        }

        if (!string.IsNullOrEmpty(value))
        {
          // Only values that contain '<' go through the sanitizer; plain text is left as it is.
          if (value.IndexOf('<') >= 0)
          {
            value = Sanitizer.GetSafeHtmlFragment(value);
          }
        }


        // Column validators run first, then those the list's validation engines supply for this
        // item and column name.
        var validators = new ValidatorCollection(this.Page);
        validators.AddRange(column.Validators);
        validators.AddRange(this.DetailList.ValidationEngines.GetValidators<object>(this.DataItem, column.Name));

        foreach (IValidator validator in validators)
        {
          // Each validator reads the value through ControlToValidate, so the shared field is
          // loaded with this cell's value before each run.
          this.DetailList.ValidationField.Text = value;

          validator.ControlToValidate = this.DetailList.ValidationField.UniqueID;
          validator.Validate();
          validator.DisplayName = string.IsNullOrEmpty(column.Title) ? column.Name : column.Title;

          // The first failing validator sets the cell's message and result, and the rest are
          // skipped; a cell that passes keeps its defaults.
          if (!validator.IsValid)
          {
            this[column].ValidationMessage = validator.ErrorMessages.FirstOrDefault();
            this[column].ValueValidation = validator.Result;
            break;
          }
        }

        if (column.Key)
        {
          // This is the cleaned value, before templating; two key columns with the same name make
          // OrderedDictionary.Add throw.
          dataKeys.Add(column.Name, value);
        }

        this[column].Value = this.BindTemplate(column.Template, this.DataItem, column.Name, value);
        // Empty class names are dropped before joining, so a column class "a" and no cell class
        // gives "a".
        this[column].ClassName = string.Join(" ", new[] { column.ClassName, this[column].ClassName }.Compact().ToArray());
      }

      // Each DataBind replaces the previous keys.
      this.DataKeys = new DataKey(dataKeys);
    }

    public event EventHandler<CellBindingEventArgs> CellBinding;

    protected void InvokeCellBinding(CellBindingEventArgs e)
    {
      if (this.CellBinding != null)
      {
        this.CellBinding(this, e);
      }
    }

    public event EventHandler<RowBindingEventArgs> RowBinding;

    protected void InvokeRowBinding(RowBindingEventArgs e)
    {
      if (this.RowBinding != null)
      {
        this.RowBinding(this, e);
      }
    }

    /// <summary>
    /// With a template, it builds a ModelContainer from the item, column name and value, binds it,
    /// renders it to a string and trims surrounding CR, LF and spaces; with no template the value
    /// is returned unchanged.
    /// </summary>
    protected virtual string BindTemplate(ITemplate template, object item, string name, string value)
    {
      if (template != null)
      {
        var container = new ModelContainer(item, name, value);
        template.InstantiateIn(container);
        container.DataBind();

        var htmlTextWriter = new HtmlTextWriter(new StringWriter());
        container.RenderControl(htmlTextWriter);

        return htmlTextWriter.InnerWriter.ToString().Trim('\r', '\n', ' ');
      }

      return value;
    }

    /// <summary>
    /// The row binds from DataItem, so this ignores the data passed in and returns an empty
    /// sequence.
    /// </summary>
    protected override object BindDataModel(IEnumerable data)
    {
      return Enumerable.Empty<object>();
    }
  }
}

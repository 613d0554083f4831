using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Sitecore.Diagnostics;
using Sitecore.Web.UI.WebControls;
using Sitecore.Web.UI.WebControls.Extensions;

namespace Sitecore.Web.UI.WebControls
{
  /// <summary>
  /// Represents the Databound control
  /// </summary>
  public abstract class DataBoundControl : System.Web.UI.WebControls.DataBoundControl
  {
    #region Fields

    private bool requireDataBindingValue;

    private string clientID;

    #endregion

    #region Methods
    /// <summary>
    /// Caches the control client ID and the data binding requirement before rendering.
    /// </summary>
    protected override void OnPreRender(EventArgs e)
    {
      // The client ID is captured before rendering.
      clientID = this.ClientID;
      requireDataBindingValue = this.RequiresDataBinding;
      // Binding is deferred to Render, and the flag is restored there; binding during PreRender
      // updates the cached flag.
      this.RequiresDataBinding = false;

      DataBound += (s, a) => { requireDataBindingValue = this.RequiresDataBinding; };

      base.OnPreRender(e);
    }

    #endregion

    protected abstract object BindDataModel(IEnumerable data);

    protected object DataModel { get; set; }

    protected override HtmlTextWriterTag TagKey
    {
      get
      {
        return HtmlTextWriterTag.Div;
      }
    }

    /// <summary>
    /// <c>true</c> when it finds an external data source, otherwise <c>false</c>.
    /// </summary>
    protected bool IsExternalDataBinding
    {
      get
      {
        // Either a DataSourceID or a DataSource object counts as external data.
        return DataSourceID.Length != 0 || base.DataSource != null;
      }
    }

    #region Protected Methods

    /// <summary>
    /// Binds the control; binds an empty model when no external data source is set.
    /// </summary>
    /// <exception cref="T:System.Web.HttpException">The <see cref="T:System.Web.UI.DataSourceControl"/> is invalid or cannot be found.</exception>
    /// <exception cref="T:System.Web.HttpException">A <see cref="T:System.Web.UI.DataSourceControl"/> is not defined. Declarative data binding requires a <see cref="T:System.Web.UI.DataSourceControl"/> control to perform data binding. Controls can bind directly to a data source instance without using a <see cref="T:System.Web.UI.DataSourceControl"/> if the <see cref="P:System.Web.UI.WebControls.FormView.DataSource"/> property is used instead.</exception>
    public override void DataBind()
    {
      base.DataBind();

      if (!IsExternalDataBinding)
      {
        // Without external data, the model is built from an empty sequence so it is never left
        // unset after DataBind.
        DataModel = BindDataModel(Enumerable.Empty<object>());
      }
    }


    /// <summary>
    /// Binds the control to data when binding is required and no data source control is set.
    /// </summary>
    protected override void EnsureDataBound()
    {
      base.EnsureDataBound();

      // Without a data source control, a pending bind runs here.
      if (RequiresDataBinding && DataSourceID.Length == 0)
      {
        DataBind();
      }
    }

    /// <summary>
    /// Gets the data source.
    /// </summary>
    /// <exception cref="HttpException">System.Web.UI.DataSourceControl is invalid or cannot be found. 
    /// <para>
    /// - or -
    /// </para>
    /// <para>
    /// A System.Web.UI.DataSourceControl is not defined. Declarative data binding requires a System.Web.UI.DataSourceControl 
    /// control to perform data binding. Controls can bind directly to a data source instance without using a 
    /// System.Web.UI.DataSourceControl if the System.Web.UI.WebControls.FormView.DataSource property is used instead. 
    /// </para></exception>
    /// <returns>
    /// An <see cref="T:System.Web.UI.IDataSource"/> from which data can be retrieved.
    /// </returns>
    protected override IDataSource GetDataSource()
    {
      IDataSource dataSource = null;
      if (!string.IsNullOrEmpty(DataSourceID))
      {
        try
        {
          dataSource = base.GetDataSource();
        }
        catch
        {
          // If the standard lookup fails, the ID is searched anywhere on the page; the original
          // error is rethrown only when that also fails.
          dataSource = this.Page.FindControlByAnyId(DataSourceID) as IDataSource;
          if (dataSource == null)
          {
            throw;
          }
        }
      }

      return dataSource;
    }

    /// <summary>
    /// Renders the control to the specified HTML writer.
    /// </summary>
    /// <param name="writer">The <see cref="T:System.Web.UI.HtmlTextWriter"/> object that receives the control content.</param>
    protected override void Render(HtmlTextWriter writer)
    {
      // The deferred bind runs only on real output, never on a null writer.
      if ((writer.InnerWriter != TextWriter.Null) && requireDataBindingValue)
      {
        RequiresDataBinding = true;
        EnsureDataBound();
      }

      base.Render(writer);
    }

    protected KeyValuePair<string, string> GetPairFieldValue(string field, object item)
    {
      // A missing field value becomes an empty string.
      return new KeyValuePair<string, string>(field, (BinderHelper.GetValue(item, field) ?? string.Empty).ToString());
    }

    protected string GetValue(string field, object item)
    {
      return GetPairFieldValue(field, item).Value;
    }

    protected int GetIntValue(string field, object item)
    {
      string value = GetPairFieldValue(field, item).Value;
      int intValue;

      // Values that are not integers, empty ones included, read as 0.
      if (!int.TryParse(value, out intValue))
      {
        return 0;
      }

      return intValue;
    }

    /// <summary>
    /// Performs the actual data-binding operation.
    /// </summary>
    /// <param name="data">An <see cref="T:System.Collections.IEnumerable"/> list of values that are bound to the control.</param>
    protected override void PerformDataBinding(IEnumerable data)
    {
      if (data == null)
      {
        // Null data clears the model instead of binding.
        DataModel = null;
        return;
      }

      // The data is read into a list once, so the base class and BindDataModel see the same items.
      var dataAsList = data as List<object> ?? data.Cast<object>().ToList();

      base.PerformDataBinding(dataAsList);

      if (IsExternalDataBinding) 
      {
        DataModel = BindDataModel(dataAsList);
      }
    }

    #endregion
  }
}

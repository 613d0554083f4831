using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Web.UI.HtmlControls;
using Sitecore;
using Sitecore.Diagnostics;
using Sitecore.Web.UI.WebControls.Extensions;

namespace Sitecore.Web.UI.WebControls
{
  using System;
  using System.Globalization;
  using System.Web.UI;
  using System.Web.UI.WebControls;
  using Sitecore.Diagnostics;
  using Sitecore.Globalization;
  using Sitecore.Serialization;
  using Sitecore.StringExtensions;
  using Sitecore.Web.Configuration;
  using Sitecore.Web.UI.Validation;
  using Sitecore.Web.UI.WebControls.Extensions;

  [SuppressMessage(
    "StyleCop.CSharp.MaintainabilityRules",
    "SA1402:FileMayOnlyContainASingleClass",
    Justification = "Not implemented")]
  public abstract class StateDataBoundControl : DataBoundControl, IPostBackEventHandler
  {
    protected HtmlInputHidden SettingsHolder;
    private int pageSize;

    protected StateDataBoundControl()
    {
      // The hidden field is created here so the Settings setter below can write to it before Init
      // runs. Settings reads and writes only this field's Value.
      this.SettingsHolder = new HiddenInput();
      this.PageIndex = 0;
      this.PageSize = 20;
      this.SortDirection = SortDirection.Ascending;
      // The initial state is the page index, page size, sort column and direction, joined by
      // commas. A null SortColumn joins as an empty field, so this starts as "0,20,,asc".
      this.Settings = string.Join(
        ",",
        new[]
        {
          this.PageIndex.ToString(),
          this.PageSize.ToString(),
          this.SortColumn,
          this.SortDirection == System.Web.UI.WebControls.SortDirection.Ascending ? "asc" : "desc"
        });
    }

    public string SortColumn { get; set; }

    public SortDirection SortDirection { get; set; }

    /// <summary>
    /// Gets or sets current page index.
    /// </summary>
    /// <value>The index of the page.</value>
    protected int PageIndex { get; set; }

    /// <summary>
    /// Size of the page.
    /// </summary>
    /// <value>The size of the page.</value>
    protected int PageSize
    {
      get
      {
        // Any size below 1 means no limit. A page size of 0 therefore asks for int.MaxValue rows.
        return this.pageSize >= 1 ? this.pageSize : int.MaxValue;
      }

      set
      {
        this.pageSize = value;
      }
    }

    /// <summary>
    /// Gets or sets the settings of the grid.
    /// </summary>
    /// <value>The settings.</value>
    protected string Settings
    {
      get
      {
        return this.SettingsHolder.Value;
      }

      set
      {
        // Null is stored as empty so that Split on Settings always has a string to work on.
        this.SettingsHolder.Value = value ?? string.Empty;
      }
    }

    /// <summary>
    /// Applies the client's paging and sorting, forces a rebind and returns the model that
    /// BindDataModel built.
    /// </summary>
    public virtual object ReadPage(string page, string size, string sidx, string sord)
    {
      this.RestoreParameters(page, size, sidx, sord);
      // The DetailList DataBind override skips binding unless this flag is set, so it must be
      // raised first.
      this.RequiresDataBinding = true;
      this.DataBind();
      return this.DataModel;
    }

    public virtual void RaisePostBackEvent(string eventArgument)
    {
      if (string.IsNullOrEmpty(eventArgument))
      {
        // The first four fields are read as page, size, sort column and direction. With fewer than
        // four fields no response is sent.
        var parameters = this.Settings.Split(',');
        if (parameters.Length > 3)
        {
          var data = this.ReadPage(parameters[0], parameters[1], parameters[2], parameters[3]);
          this.Page.Response.SendJson(data.ToJson());
        }
      }
    }

    /// <summary>
    /// When overridden in a derived class, creates the arguments to pass to the <see cref="M:System.Web.UI.DataBoundControl.PerformSelect"/> method.
    /// </summary>
    /// <returns>
    /// The arguments to pass to the <see cref="M:System.Web.UI.DataBoundControl.PerformSelect"/> method.
    /// </returns>
    protected override DataSourceSelectArguments CreateDataSourceSelectArguments()
    {
      var view = this.GetData();
      var args = base.CreateDataSourceSelectArguments();
      if (view.CanPage)
      {
        // PageIndex is zero-based. For example, index 2 with size 20 starts at row 40.
        args.StartRowIndex = this.PageIndex * this.PageSize;
        args.MaximumRows = this.PageSize;
      }

      // Sorting is left empty here; derived controls build their own sort expression.
      args.SortExpression = string.Empty;

      return args;
    }

    /// <summary>
    /// Raises the <see cref="E:System.Web.UI.Control.Init"/> event. This method notifies the server control that it should perform actions common to each instance of the control one time only, during control initialization.
    /// </summary>
    /// <param name="e">An <see cref="T:System.EventArgs"/> object that contains the event data.</param>
    protected override void OnInit(EventArgs e)
    {
      // View state is off because grid state travels in the hidden field.
      this.EnableViewState = false;
      base.OnInit(e);

      if (this.Page != null)
      {
        ScriptManagerExtensions.Initialize(this.Page);
        System.Web.UI.ScriptManager.GetCurrent(this.Page).RegisterNetajaxScriptBlock(this);
      }

      // The hidden field is added during Init so its posted value is loaded. Its ID is the control
      // ID plus "_selected", e.g. "grid1_selected".
      this.Controls.Add(this.SettingsHolder);
      this.SettingsHolder.ID = this.ID + "_selected";
    }

    protected virtual void RestoreParameters(string page, string size, string sidx, string sord)
    {
      if (!string.IsNullOrEmpty(page))
      {
        // The client sends a one-based page number: "3" becomes index 2. Text that does not parse
        // falls back to 1, which gives index 0.
        this.PageIndex = MainUtil.GetInt(page, 1) - 1;
      }

      if (!string.IsNullOrEmpty(size))
      {
        // A size that does not parse becomes 1.
        this.PageSize = MainUtil.GetInt(size, 1);
      }

      // A sidx of "asc" or "desc" (case-insensitive, trimmed) is not taken as a column name. It
      // clears the sort column instead.
      if (!string.IsNullOrEmpty(sidx) &&
          string.Compare("asc", sidx.TrimStart().TrimEnd(), true, CultureInfo.InvariantCulture) != 0 &&
          string.Compare("desc", sidx.TrimStart().TrimEnd(), true, CultureInfo.InvariantCulture) != 0)
      {
        this.SortColumn = sidx;
      }
      else
      {
        this.SortColumn = string.Empty;
      }

      if (!string.IsNullOrEmpty(sord))
      {
        // Only the exact lowercase "asc" means ascending; any other non-empty value means
        // descending.
        this.SortDirection = sord == "asc" ? System.Web.UI.WebControls.SortDirection.Ascending : System.Web.UI.WebControls.SortDirection.Descending;
      }
    }
  }
}

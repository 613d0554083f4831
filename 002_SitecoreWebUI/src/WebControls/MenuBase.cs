/*
 * Base for data-bound menus that turn data objects into items of type T and hand the resulting
 * model, as JSON, to a client-side "speakmenu" script. Binding reads each item's properties
 * through configurable field names, raises ItemBound, gives every item a full name, and returns
 * the translated Title with the items. A postback argument like "command:Save" is reduced to a
 * short name and matched against the items. The match is raised as Click, first on the control and
 * then on the item. Init turns off view state and sets up script support; pre-render and render
 * register the postback reference, event validation and the startup script.
 */
namespace Sitecore.Web.UI.WebControls
{
  using Sitecore.Diagnostics;
  using Sitecore.Serialization;
  using Sitecore.StringExtensions;
  using Sitecore.Utils;
  using Sitecore.Web.UI;
  using Sitecore.Web.UI.WebControls.Extensions;
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Globalization;
  using System.IO;
  using System.Linq;
  using System.Threading;
  using System.Web.UI;

  [Designer(typeof(ComplexControlDesigner))]
  public abstract class MenuBase<T> : DataBoundControl, IPostBackEventHandler, IEnumerable<T>
      where T : MenuItem, new()
  {
    #region Public events

    /// <summary>
    /// Click keeps its own delegate field, changed with a compare-and-exchange retry loop, because
    /// item naming and dispatch read that field directly.
    /// </summary>
    [Category("Events")]
    public event EventHandler<EventArgs> Click
    {
      add
      {
        EventHandler<EventArgs> handler;

        do
        {
          handler = this.click;
          var updatedHandler = (EventHandler<EventArgs>)Delegate.Combine(handler, value);
          if (Interlocked.CompareExchange(ref this.click, updatedHandler, handler) != handler)
            continue;

          break;
        }
        while (true);
      }
      remove
      {
        EventHandler<EventArgs> handler;

        do
        {
          handler = this.click;
          var updatedHandler = (EventHandler<EventArgs>)Delegate.Remove(handler, value);
          if (Interlocked.CompareExchange(ref this.click, updatedHandler, handler) != handler)
            continue;

          break;
        }
        while (true);
      }
    }

    [Category("Events")]
    public event EventHandler<ItemBoundEventArgs<T>> ItemBound
    {
      add
      {
        // ItemBound is kept in the control's Events list under a static key rather than in its own
        // field.
        this.Events.AddHandler(itemBoundEvent, value);
      }

      remove
      {
        this.Events.RemoveHandler(itemBoundEvent, value);
      }
    }

    #endregion Public events

    #region Public properties

    [Category("Binding")]
    [Themeable(false)]
    public string AccessKeyField
    {
      get;
      set;
    }

    [Category("Binding")]
    [Themeable(false)]
    public string GroupField
    {
      get;
      set;
    }

    [Category("Binding")]
    [Themeable(false)]
    public string IconField
    {
      get;
      set;
    }

    [Category("Binding")]
    [Themeable(false)]
    public string NameField
    {
      get;
      set;
    }

    [Category("Binding")]
    [Themeable(false)]
    public string TitleField
    {
      get;
      set;
    }

    [Category("Binding")]
    [Themeable(false)]
    public string TooltipField
    {
      get;
      set;
    }

    [DefaultValue((string)null)]
    [Themeable(false)]
    public string Title
    {
      get;
      set;
    }

    [DefaultValue((string)null)]
    [Themeable(false)]
    public string SpinnerEnabledField
    {
      get;
      set;
    }

    [DefaultValue("SpinnerType")]
    [Themeable(false)]
    public string SpinnerTypeField { get; set; }

    [DefaultValue("SpinnerPosition")]
    [Themeable(false)]
    public string SpinnerPositionField { get; set; }

    #endregion Public properties

    #region Protected properties

    [DefaultValue(MenuType.Vertical)]
    [Themeable(false)]
    protected MenuType MenuType
    {
      get;
      set;
    }

    #endregion Protected properties

    #region Public methods

    public abstract IEnumerator<T> GetEnumerator();

    public virtual void RaisePostBackEvent(string eventArgument)
    {
      // Split stops after the first separator. For example, "command:Save_as" gives "command" and
      // "Save_as", and an argument with no ':' or '_' is ignored.
      var tokens = (eventArgument ?? string.Empty).Split(new[] { ":", "_" }, 2, StringSplitOptions.None);

      if (tokens.Length <= 1)
      {
        return;
      }

      const int POSTBACK_DATA_MAX_LENGTH = 4;
      if (tokens.Length >= POSTBACK_DATA_MAX_LENGTH)
      {
        return;
      }

      // On a postback the items may not exist yet, so binding happens before the lookup.
      this.EnsureDataBound();

      string name = this.GetShortMenuItemName(tokens[1]);
      if (tokens[0] == "command")
      {
        // The full name is matched first, with the plain name as a fallback.
        var item = this.FirstOrDefault(i => i.FullName == name) ?? this.FirstOrDefault(i => i.Name == name);
        if (item != null)
        {
          InvokeClick(item, new ItemClickedEventArgs<T>(item));
        }
      }
    }

    #endregion Public methods

    #region Private methods

    IEnumerator IEnumerable.GetEnumerator()
    {
      return this.GetEnumerator();
    }
    #endregion Private methods

    #region Protected methods

    protected MenuBase()
    {
      // These are the default field names read from each data object. Derived constructors may
      // change them afterwards, as ActionMenuBase and Actions do.
      this.NameField = "Name";
      this.TitleField = "DisplayName";
      this.GroupField = "Parent.DisplayName";
      this.IconField = "linkicon";
      this.TooltipField = "Tooltip";
      this.AccessKeyField = "Access key";
      this.SpinnerEnabledField = "SpinnerEnabled";
      this.SpinnerTypeField = "SpinnerType";
      this.SpinnerPositionField = "SpinnerPosition";
      this.MenuType = MenuType.Vertical;
      this.AddClass("menu");
    }

    protected override void AddAttributesToRender(HtmlTextWriter writer)
    {
      Assert.ArgumentNotNull(writer, "writer");
      base.AddAttributesToRender(writer);
      // The name attribute carries UniqueID, the same value used to build full item names and to
      // register event validation.
      writer.AddAttribute(HtmlTextWriterAttribute.Name, this.UniqueID);
    }

    protected override object BindDataModel(IEnumerable data)
    {
      if (this.IsExternalDataBinding && data != null)
      {
        // Only external data is turned into items here; declared items are left unchanged.
        foreach (var dataItem in data.Cast<object>().Compact())
        {
          var item = this.BindMenuCommand(dataItem);
          this.OnItemBound(item, dataItem);
        }
      }

      // Every item, declared or bound, gets a full name, using its position when it has no name.
      // For example, with no click handlers an unnamed third item becomes "menuitem-2".
      this.ForEach((i, index) => i.FullName = this.GetFullMenuItemName(i, index));
      var title = (this.Title ?? string.Empty).Translate();
      // The returned anonymous object holds the translated title and an array snapshot of the
      // items.
      return new { Title = title, Items = this.ToArray() };
    }

    protected virtual void OnItemBound(T item, object dataItem)
    {
      var handler = this.Events[itemBoundEvent] as EventHandler<ItemBoundEventArgs<T>>;
      if (handler != null)
      {
        handler(this, new ItemBoundEventArgs<T>(item, dataItem));
      }
    }

    protected virtual T BindMenuCommand(object dataObject)
    {
      Assert.ArgumentNotNull(dataObject, "dataObject");
      var item = new T();
      // Spaces become underscores, so "Save as" becomes "Save_as".
      item.Name = (this.GetValue(this.NameField, dataObject) ?? string.Empty).Replace(" ", "_");
      item.Title = this.GetValue(this.TitleField, dataObject);
      item.Icon = dataObject.GetImageUrl(this.IconField);
      item.Tooltip = this.GetValue(this.TooltipField, dataObject);
      item.AccessKey = this.GetValue(this.AccessKeyField, dataObject);
      item.Group = this.GetValue(this.GroupField, dataObject);
      // A missing or non-boolean spinner flag counts as false.
      item.SpinnerEnabled = MainUtil.GetBool(this.GetValue(this.SpinnerEnabledField, dataObject), false);
      // Spinner type and position fall back to "inline" and "right" when their field is empty, and
      // are lowercased otherwise.
      item.SpinnerType = (!string.IsNullOrEmpty(this.GetValue(this.SpinnerTypeField, dataObject))) ? this.GetValue(this.SpinnerTypeField, dataObject).ToLower() : "inline";
      item.SpinnerPosition = (!string.IsNullOrEmpty(this.GetValue(this.SpinnerPositionField, dataObject))) ? this.GetValue(this.SpinnerPositionField, dataObject).ToLower() : "right";
      // Inline spinners are anchored to this control's client element.
      item.InlineSpinnerContainer = this.ClientID;

      return item;
    }

    protected override void EnsureDataBound()
    {
      // Binding happens at most once until RequiresDataBinding is set again. Postback handlers
      // call this before looking up items.
      if (this.RequiresDataBinding)
      {
        this.DataBind();
        this.RequiresDataBinding = false;
      }
    }

    /// <summary>
    /// There are two naming schemes. With no control-level Click delegate and no item handlers, the
    /// name is "menuitem-" plus the name. Otherwise it is UniqueID, '$', the name and a trailing
    /// '$'; for UniqueID "ctl00$menu" and name "Save" this gives "ctl00$menu$Save$".
    /// GetShortMenuItemName reverses both forms.
    /// </summary>
    protected string GetFullMenuItemName(MenuItem item, int index)
    {
      Assert.ArgumentNotNull(item, "item");
      string name = item.Name;
      if (string.IsNullOrEmpty(name))
      {
        name = index.ToString(CultureInfo.InvariantCulture);
      }

      if (this.click.IsEmpty() && !item.HasHandlers())
      {
        return "menuitem-" + name;
      }

      return this.UniqueID + "$" + name + "$";
    }

    /// <summary>
    /// Either the "menuitem-" prefix is stripped, or, for a '$'-terminated name, UniqueID is
    /// removed and '$' trimmed, so "ctl00$menu$Save$" returns "Save". Any other input, including
    /// null, returns an empty string.
    /// </summary>
    protected string GetShortMenuItemName(string fullName)
    {
      if (!string.IsNullOrEmpty(fullName))
      {
        if (fullName.StartsWith("menuitem-"))
        {
          return fullName.Replace("menuitem-", string.Empty);
        }

        if (fullName.EndsWith("$") && !string.IsNullOrEmpty(this.UniqueID))
        {
          return fullName.Replace(this.UniqueID, string.Empty).Trim('$');
        }
      }

      return string.Empty;
    }

    /// <summary>
    /// Derived menus return an object of client texts. Returning null leaves the texts option out
    /// of the script.
    /// </summary>
    protected virtual object GetTexts()
    {
      return null;
    }

    /// <summary>
    /// The control's Click receives the passed args first, and then the item raises its own click
    /// with empty args.
    /// </summary>
    protected void InvokeClick(MenuItem sender, EventArgs e)
    {
      var handler = this.click;
      if (handler != null)
      {
        handler(this, e);
      }

      sender.InvokeClick(EventArgs.Empty);
    }

    protected override void OnInit(EventArgs e)
    {
      // With view state off, items must come from binding on each request; postback handlers call
      // EnsureDataBound for this.
      this.EnableViewState = false;

      var page = this.Page;
      if (page != null)
      {
        ScriptManagerExtensions.Initialize(page);
        var manager = ScriptManager.GetCurrent(page);
        manager.RegisterNetajaxScriptBlock(this);
      }

      base.OnInit(e);
    }

    protected override void OnPreRender(EventArgs e)
    {
      base.OnPreRender(e);
      // Registers this control as a postback target; the returned reference string is not used.
      this.Page.ClientScript.GetPostBackEventReference(this, string.Empty);

      var manager = ScriptManager.GetCurrent(this.Page);
      manager.RegisterMenuScripts(this);
    }

    protected override void Render(HtmlTextWriter writer)
    {
      Assert.ArgumentNotNull(writer, "writer");
      // UniqueID is registered for event validation, matching the name attribute that gets posted
      // back.
      this.Page.ClientScript.RegisterForEventValidation(this.UniqueID);
      base.Render(writer);

      // The startup script is registered only when output goes to a real writer, not to
      // TextWriter.Null.
      if (writer.InnerWriter != TextWriter.Null)
      {
        this.RegisterStarupScript();
      }
    }

    #endregion Protected methods

    #region Private methods

    private static readonly object itemBoundEvent = new object();

    private EventHandler<EventArgs> click;

    private void RegisterStarupScript()
    {
      // A menu with no items gets no script.
      if (!this.Any())
      {
        return;
      }

      var texts = this.GetTexts();
      ScriptBuilder builder = new ScriptBuilder(null).Selector("#{0}", this.ClientID).Method("speakmenu", null);
      // The data and texts options are passed with non-empty checks. The type option is
      // conditioned on a non-vertical menu, and favorite and supportsspinner on a popup menu such
      // as Actions.
      builder = builder.Option("data", DataModel.ToJson(), v => !string.IsNullOrEmpty(v), true)
          .Option("type", this.MenuType.ToString().ToLower(), v => this.MenuType != MenuType.Vertical, false)
          .Option("favorite", this.MenuType == MenuType.Popup, v => v, false)
          .Option("supportsspinner", this.MenuType == MenuType.Popup, v => v, false)
          .Option("texts", texts != null ? this.GetTexts().ToJson() : string.Empty, v => !string.IsNullOrEmpty(v), true);

      ScriptManager.GetCurrent(this.Page).RegisterStartupScript(builder.ToString(), this);
    }

    #endregion Private methods
  }
}

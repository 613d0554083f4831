/*
 * Switcher menu whose items toggle between selected and not, one at a time or several at once when
 * Multiselect is set. Each item's Click is wired to ChangeState, so a "command:Name" postback
 * handled by the base class toggles that item. With IsPersonalizable set, the selected names are
 * read under the control's ID after each DataBind and written back after each postback. Before
 * rendering, a single-select switcher with nothing selected gets its first item selected.
 */
namespace Sitecore.Web.UI.WebControls
{
  using Sitecore.Diagnostics;
  using Sitecore.Serialization;
  using Sitecore.StringExtensions;
  using Sitecore.Utils;
  using Sitecore.Web.Personalization;
  using Sitecore.Web.UI;
  using System;
  using System.Collections;
  using System.ComponentModel;
  using System.Collections.Generic;
  using System.Linq;
  using System.Web.UI;

  [ParseChildren(true, "Items")]
  public class ContextSwitcher : MenuBase<ContextItem>
  {
    #region Public properties

    public bool IsPersonalizable { get; set; }

    public bool Multiselect { get; set; }

    [Category("Items")]
    [DefaultValue((string)null)]
    [MergableProperty(false)]
    [PersistenceMode(PersistenceMode.InnerProperty)]
    public ContextItemCollection Items
    {
      get
      {
        return this.contextItemCollection ?? (this.contextItemCollection = new ContextItemCollection());
      }
    }

    #endregion Public properties

    public ContextSwitcher()
    {
      this.MenuType = Sitecore.Web.UI.WebControls.MenuType.Switcher;
    }

    #region Public methods

    public override IEnumerator<ContextItem> GetEnumerator()
    {
      return this.Items.GetEnumerator();
    }

    public override void DataBind()
    {
      base.DataBind();

      if (this.IsPersonalizable)
      {
        this.ReadSelected();
        foreach (var item in this.Items)
        {
          // An item is selected only if its Name, or FullName when Name is null, appears in the
          // stored list; all other items are cleared.
          item.Selected = this.selected.Any(i => i == (item.Name ?? item.FullName));
        }
      }
    }

    public override void RaisePostBackEvent(string eventArgument)
    {
      // The base call runs the click, and through it ChangeState, before the new selection is
      // saved.
      base.RaisePostBackEvent(eventArgument);

      if (this.IsPersonalizable)
      {
        this.WriteSelected();
      }
    }

    #endregion Public methods

    #region Protected methods

    protected override object BindDataModel(IEnumerable data)
    {
      if (this.IsExternalDataBinding)
      {
        this.Items.Clear();
      }
      else
      {
        // Declared items are not built by BindMenuCommand, so their Click wiring happens here.
        // Bound items are wired in BindMenuCommand instead.
        this.Items.ForEach(i => i.Click += (s, e) => this.ChangeState(i));
      }

      return base.BindDataModel(data);
    }

    protected override ContextItem BindMenuCommand(object dataObject)
    {
      var item = base.BindMenuCommand(dataObject);

      item.Click += (s, e) => this.ChangeState(item);

      this.Items.Add(item);

      return item;
    }

    protected override void OnPreRender(EventArgs e)
    {
      base.OnPreRender(e);

      // Only a non-empty single-select switcher is forced to have one selected item. A multiselect
      // switcher may render with none selected.
      if (!this.Multiselect && !this.Items.Any(i => i.Selected) && this.Items.Count > 0)
      {
        this.Items[0].Selected = true;
      }

      // The switcher type is set again before the client script is built.
      this.MenuType = Sitecore.Web.UI.WebControls.MenuType.Switcher;
    }

    #endregion Protected methods

    #region Private methods

    private void ReadSelected()
    {
      // Storage is read only once, and later calls reuse the cached names. A null parse result
      // becomes an empty list.
      if (this.selected == null)
      {
        var value = PersonalizationManager.Get(this.ID);
        this.selected = value.ParseJson<IEnumerable<string>>(false) ?? Enumerable.Empty<string>();
      }
    }

    private void WriteSelected()
    {
      // Where and Select are deferred, so the cached value is a live query over Items that
      // reflects later selection changes.
      this.selected = this.Items.Where(i => i.Selected).Select(i => i.Name ?? i.FullName);
      PersonalizationManager.Set(this.ID, this.selected.ToJson());
    }

    #endregion Private methods

    private ContextItemCollection contextItemCollection;
    private IEnumerable<string> selected;

    private bool ChangeState(ContextItem contextItem)
    {
      // In single-select mode every item is cleared first, so the clicked item always ends up
      // selected. For example, with A selected, clicking A clears it and then toggles it back on.
      // In multiselect mode only the clicked item flips.
      if (!this.Multiselect)
      {
        foreach (var item in this.Items)
        {
          item.Selected = false;
        }
      }

      return contextItem.Selected = !contextItem.Selected;
    }

  }
}

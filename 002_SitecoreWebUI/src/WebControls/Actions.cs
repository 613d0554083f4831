/*
 * Popup action menu whose items can be marked as favorites, with the favorite names stored per
 * user through PersonalizationManager under the control's ClientID as a JSON list. The stored list
 * is read during init, before binding. When items are bound, that list overrides any Favorite
 * value from the data. A postback of the form "favorite:Name" flips that item's flag and writes
 * the full list back. Command postbacks still go through the base handling first.
 */
namespace Sitecore.Web.UI.WebControls
{
  using Sitecore.Diagnostics;
  using Sitecore.Globalization;
  using Sitecore.Serialization;
  using Sitecore.Utils;
  using Sitecore.Web.Personalization;
  using Sitecore.Web.UI;
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Linq;
  using System.Web.UI;

  [ParseChildren(true, "Items"), PersistChildren(false)]
  public class Actions : ActionMenuBase<ActionItem>
  {
    #region Public properties

    [Category("Binding")]
    [DefaultValue("Favorite")]
    [Themeable(false)]
    public string FavoriteField
    {
      get;
      set;
    }

    [PersistenceMode(PersistenceMode.InnerDefaultProperty)]
    public virtual ActionItemCollection Items
    {
      get
      {
        return this.actionsItemCollection ?? (this.actionsItemCollection = new ActionItemCollection());
      }
    }

    #endregion Public properties

    public Actions()
    {
      this.MenuType = MenuType.Popup;
      this.Title = string.Empty;
      this.FavoriteField = "Favorite";
      this.IconField = "linkicon";
    }

    #region Public methods

    public override IEnumerator<ActionItem> GetEnumerator()
    {
      return this.Items.GetEnumerator();
    }

    public override void RaisePostBackEvent(string eventArgument)
    {
      base.RaisePostBackEvent(eventArgument);

      // Split stops after the first ':' or '_'. For example, "favorite:Save_as" yields "favorite"
      // and "Save_as", which keeps the underscores that bound names use in place of spaces.
      var tokens = (eventArgument ?? string.Empty).Split(new[] { ":", "_" }, 2, StringSplitOptions.None);
      if (tokens.Length > 1)
      {
        this.EnsureDataBound();
        string name = this.GetShortMenuItemName(tokens[1]);
        if (tokens[0] == "favorite")
        {
          this.UpdateFavorite(name);
        }
      }
    }

    #endregion Public methods

    #region Protected methods

    protected override object BindDataModel(IEnumerable data)
    {
      // BindMenuCommand appends to Items, so a fresh external bind clears them first to avoid
      // duplicates.
      if (this.IsExternalDataBinding)
      {
        this.Items.Clear();
      }

      return base.BindDataModel(data);
    }

    protected override ActionItem BindMenuCommand(object dataObject)
    {
      Assert.ArgumentNotNull(dataObject, "dataObject");
      var item = base.BindMenuCommand(dataObject);

      // The data field gives a default value. Once a stored list was read, the list wins: an item
      // is a favorite only when its Name, or FullName when Name is null, is in that list.
      item.Favorite = MainUtil.GetBool(this.GetValue(this.FavoriteField, dataObject), false);
      if (this.favourites != null)
      {
        item.Favorite = this.favourites.Contains(item.Name ?? item.FullName);
      }

      this.Items.Add(item);

      return item;
    }

    protected override object GetTexts()
    {
      // The text keeps its {0} placeholder unfilled here and is passed to the client script as the
      // Favorite text.
      var text = Translate.Text("Add or remove {0} from your Favorites list.");
      return new { Favorite = text };
    }

    protected override void OnInit(EventArgs e)
    {
      base.OnInit(e);
      // Favorites must be loaded before any binding so that BindMenuCommand can apply them.
      this.ReadPrivateFavorites();
    }

    #endregion Protected methods

    #region Private methods

    private ActionItemCollection actionsItemCollection;

    private IEnumerable<string> favourites;

    private void ReadPrivateFavorites()
    {
      string valueOfFavoritesProperty = PersonalizationManager.Get(this.ClientID);
      if (!string.IsNullOrEmpty(valueOfFavoritesProperty))
      {
        this.favourites = valueOfFavoritesProperty.ParseJson<IEnumerable<string>>(false);
      }
    }

    private void UpdateFavorite(string name)
    {
      var item = this.Items[name];
      if (item != null)
      {
        // The flag is toggled, and then every current favorite is persisted, not just this one.
        this.Items[name].Favorite = !this.Items[name].Favorite;
        this.WritePrivateFavorites();
      }
    }

    private void WritePrivateFavorites()
    {
      // Names are stored using Name with a fallback to FullName, the same key BindMenuCommand
      // checks when applying the list.
      var favourites = this.Items.Where(i => i.Favorite).Select(i => i.Name ?? i.FullName);
      PersonalizationManager.Set(this.ClientID, favourites.ToJson());
    }

    #endregion Private methods
  }
}

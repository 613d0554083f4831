/*
 * Menu item whose selection is a view over its element state. That state is serialized to JSON as
 * "state", while Selected itself is left out of the JSON.
 */
namespace Sitecore.Web.UI.WebControls
{
  using Newtonsoft.Json;
  using System.ComponentModel;
  using System.Web.UI;

  public class ContextItem : MenuItem
  {
    #region Public properties

    [JsonIgnore]
    public bool Selected
    {
      get
      {
        return this.State == ElementState.Selected;
      }

      set
      {
        // Clearing the selection sets Enabled, so it also replaces a Hidden or Disabled state.
        this.State = value ? ElementState.Selected : ElementState.Enabled;
      }
    }

    #endregion Public properties

    #region Private properties

    [JsonProperty("state")]
    [Themeable(false)]
    [DefaultValue(ElementState.Enabled)]
    protected ElementState State
    {
      get
      {
        return this.ElementState;
      }

      set
      {
        this.ElementState = value;
      }
    }

    #endregion Private properties
  }
}

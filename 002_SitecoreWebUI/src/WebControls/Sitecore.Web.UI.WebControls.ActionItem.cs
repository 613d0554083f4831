/*
 * Menu link item that adds a Favorite flag, serialized as "favorite" and left out of the JSON when
 * false, because default values are ignored.
 */
#pragma warning disable 1591, 612

namespace Sitecore.Web.UI.WebControls
{
  using System.ComponentModel;
  using System.Web.UI;
  using Newtonsoft.Json;
  using Sitecore.Diagnostics;
  using Sitecore.Utils;

  public class ActionItem : LinkItem
  {
    // Properties
    [JsonProperty("favorite", DefaultValueHandling = DefaultValueHandling.Ignore), Themeable(false), DefaultValue(false)]
    public bool Favorite { get; set; }
  }
}

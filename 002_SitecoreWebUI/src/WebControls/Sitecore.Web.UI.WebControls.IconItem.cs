/*
 * Plain data record for one icon, serialized to JSON for the client. The JSON keys differ from the
 * property names: Name is written as "id" and Title as "name".
 */
using Newtonsoft.Json;
using Sitecore.Serialization;

namespace Sitecore.Web.UI.WebControls
{
  public class IconItem
  {
    [JsonProperty("id")]
    public string Name
    {
      get; set;
    }

    [JsonProperty("name")]
    public string Title
    {
      get; set;
    }

    [JsonProperty("titledetails")]
    public string TitleDetails
    {
      get; set;
    }

    [JsonProperty("image")]
    public string Image
    {
      get; set;
    }

    [JsonProperty("groupname")]
    public string GroupName
    {
      get; set;
    }

    /// <summary>
    /// GroupIndex is always serialized and is 0 when never set.
    /// </summary>
    [JsonProperty("groupindex")]
    public int GroupIndex
    {
      get; set;
    }

    [JsonProperty("details")]
    public string Details
    {
      get; set;
    }

    [JsonProperty("collapsed")]
    public bool Collapsed
    {
      get; set;
    }

    [JsonProperty("processing")]
    public bool Processing
    {
      get; set;
    }
  }
}

namespace Sitecore.Web.UI.WebControls
{
  using Newtonsoft.Json;

  /// <summary>
  /// An operator that a filter offers: its expression writes "field" for the field and
  /// "values[0]", "values[1]", ... for the values of a clause.
  /// </summary>
  public class Operator
  {
    [JsonProperty("name")]
    public string Name { get; set; }

    [JsonProperty("title")]
    public string Title { get; set; }

    [JsonProperty("expression")]
    public string Expression { get; set; }
  }
}

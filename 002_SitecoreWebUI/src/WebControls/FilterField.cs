/*
 * A field that filter clauses can test is serialized to JSON as name, title and type, and its
 * collection finds a field by name.
 */
namespace Sitecore.Web.UI.WebControls
{
  using System.Linq;
  using Newtonsoft.Json;
  using Sitecore.Serialization;

  /// <summary>
  /// A field that a filter's clauses can test.
  /// </summary>
  public class FilterField
  {
    [JsonProperty("name")]
    public string Name { get; set; }

    [JsonProperty("title")]
    public string Title { get; set; }

    [JsonProperty("type"), JsonConverter(typeof(LowerStringEnumConverter))]
    public FilterFieldType Type { get; set; }
  }

  public class FilterFieldCollection : ItemCollection<FilterField>
  {
    public override FilterField this[string name]
    {
      // The name must match exactly, case included, and a name that matches no field gives null.
      get { return this.FirstOrDefault(f => f.Name == name); }
    }
  }
}

/*
 * Holds the button labels that MessageBox.Show passes to the client dialog. The constructor fills
 * Yes and No with translated text and leaves Cancel null. The JSON attributes name the properties
 * yes, no and cancel. They drop values that are null or equal to the DefaultValue, and pass
 * strings through TranslateStringConverter.
 */
namespace Sitecore.Web.UI
{
  using System.ComponentModel;
  using Newtonsoft.Json;
  using Sitecore.Globalization;
  using Sitecore.Serialization;

  public class MessageBoxButtons
  {
    public MessageBoxButtons()
    {
      this.Yes = Translate.Text("Yes");
      this.No = Translate.Text("No");
      // A null Cancel is left out both by the JSON settings and by MessageBox.Show.
      this.Cancel = null;
    }

    [JsonProperty("yes", NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
    [JsonConverter(typeof(TranslateStringConverter))]
    [DefaultValue("Yes")]
    public string Yes { get; set; }
    
    [JsonProperty("no", NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
    [JsonConverter(typeof(TranslateStringConverter))]
    [DefaultValue("No")]
    public string No { get; set; }

    [DefaultValue("Cancel")]
    [JsonProperty("cancel", NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
    [JsonConverter(typeof(TranslateStringConverter))]
    public string Cancel { get; set; }
  }
}

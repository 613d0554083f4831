/*
 * A notification message serialized to JSON for the client notification widget. Text must be
 * non-empty and is translated by its converter when serialized. Type is written in lowercase.
 * Sticky starts as true and is left out of the JSON while it equals that default.
 */
namespace Sitecore.Web.UI.WebControls
{
  using System;
  using System.ComponentModel;
  using Newtonsoft.Json;
  using Sitecore.Diagnostics;
  using Sitecore.Serialization;

  [Serializable]
  public class Message
  {
    public Message([NotNull] string text)
    {
      Assert.ArgumentNotNullOrEmpty(text, "text");

      this.Text = text;
      this.Sticky = true;
    }

    [JsonConverter(typeof(TranslateStringConverter)), JsonProperty("text"), DefaultValue((string)null)]
    public string Text { get; private set; }
    
    [JsonConverter(typeof(LowerStringEnumConverter)), DefaultValue((string)null),
    JsonProperty("type", NullValueHandling = NullValueHandling.Ignore)]
    public MessageType Type { get; set; }

    [JsonProperty("sticky",DefaultValueHandling = DefaultValueHandling.Ignore), DefaultValue(true)]
    public bool Sticky { get; set; }
  }
}

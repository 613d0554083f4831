/*
 * Abstract base for menu entries that are serialized to JSON for the client. It holds display
 * properties, an attribute bag and a Click event that subclasses hook into and that InvokeClick
 * raises. Most properties use DefaultValueHandling.Ignore, so values equal to their DefaultValue
 * are left out of the JSON. Group, Title and Tooltip pass through TranslateStringConverter. Name
 * is excluded from the JSON, while FullName is written under "name".
 */
namespace Sitecore.Web.UI.WebControls
{
  using System;
  using System.ComponentModel;
  using System.Web.UI;
  using Newtonsoft.Json;
  using Newtonsoft.Json.Converters;
  using Sitecore.Serialization;
  using Sitecore.Utils;

  public abstract class MenuItem : IAttributeAccessor
  {
    // Events
    public event EventHandler<EventArgs> Click;

    // Methods
    public MenuItem()
    {
      // AttributeCollection needs a StateBag. Each item gets its own, so GetAttribute and
      // SetAttribute never share values between items. Every item starts in the Enabled state.
      this.Attributes = new System.Web.UI.AttributeCollection(new StateBag());
      ElementState = ElementState.Enabled;
    }
   
    public virtual bool HasHandlers()
    {
      // True when Click has subscribers; LinkItem extends this so that an assigned action also
      // counts.
      return !this.Click.IsEmpty();
    }
    
    public string GetAttribute(string key)
    {
      // Reads from the same bag that AttributeCollectionJsonConverter serializes under "attr".
      return this.Attributes[key];
    }

    public void SetAttribute(string key, string value)
    {
      this.Attributes[key] = value;
    }

    protected internal void InvokeClick(EventArgs e)
    {
      // Copied to a local so the null check and the call use the same delegate.
      var click = this.Click;
      if (click != null)
      {
        click(this, e);
      }
    }

    // Properties
    [JsonProperty("accessKey", DefaultValueHandling = DefaultValueHandling.Ignore), Themeable(false), DefaultValue(null)]
    public string AccessKey { get; set; }

    [JsonProperty("attr", DefaultValueHandling = DefaultValueHandling.Ignore), JsonConverter(typeof(AttributeCollectionJsonConverter)), Themeable(false), Browsable(false)]
    public System.Web.UI.AttributeCollection Attributes { get; private set; }

    [JsonProperty("group", DefaultValueHandling = DefaultValueHandling.Ignore), JsonConverter(typeof(TranslateStringConverter)), Themeable(false), DefaultValue(null)]
    public string Group { get; set; }

    [JsonProperty("icon", DefaultValueHandling = DefaultValueHandling.Ignore), Themeable(false), DefaultValue(null)]
    public string Icon { get; set; }

    [JsonIgnore]
    public string Name { get; set; }

    [JsonProperty("title", DefaultValueHandling = DefaultValueHandling.Ignore), JsonConverter(typeof(TranslateStringConverter)), Themeable(false), DefaultValue(null)]
    public string Title { get; set; }

    [JsonProperty("tooltip", DefaultValueHandling = DefaultValueHandling.Ignore), JsonConverter(typeof(TranslateStringConverter)), Themeable(false), DefaultValue(null)]
    public string Tooltip { get; set; }

    [JsonProperty("spinnertype", DefaultValueHandling = DefaultValueHandling.Ignore), Themeable(false), DefaultValue("inline")]
    public string SpinnerType { get; set; }

    [JsonProperty("spinnerposition", DefaultValueHandling = DefaultValueHandling.Ignore), Themeable(false), DefaultValue("right")]
    public string SpinnerPosition { get; set; }

    [JsonProperty("spinnerenabled", DefaultValueHandling = DefaultValueHandling.Ignore), Themeable(false), DefaultValue(false)]
    public bool SpinnerEnabled { get; set; }

    [JsonProperty("inlinespinnercontainer", DefaultValueHandling = DefaultValueHandling.Ignore), Themeable(false), DefaultValue(false)]
    internal string InlineSpinnerContainer { get; set; }

    /// <summary>
    /// ActionItemCollection's name lookup tries this value before Name.
    /// </summary>
    [JsonProperty("name", DefaultValueHandling = DefaultValueHandling.Ignore), Themeable(false), DefaultValue(null)]
    protected internal string FullName { get; set; }

    /// <summary>
    /// Backing store for LinkItem.State. It is excluded from the JSON, so only the value read
    /// through State, after its RequireState handling, is serialized.
    /// </summary>
    [JsonIgnore, Themeable(false), DefaultValue(ElementState.Enabled)]
    protected ElementState ElementState {get; set;}
  }
}

namespace Sitecore.Web.Configuration
{
  /// <summary>
  /// Names shared by the controls and the request handling.
  /// </summary>
  public static class Constants
  {
    /// <summary>
    /// The attribute of the request handler that lists, comma-separated, the controls that a
    /// partial-page request sends back.
    /// </summary>
    public const string UpdateControlsAttributeKey = "data-update-controls";

    /// <summary>
    /// The attribute that marks a list item as the heading of a group of choices.
    /// </summary>
    public const string GroupAttributeKey = "data-group";

    /// <summary>
    /// The start of the cache keys of an item field's validators.
    /// </summary>
    public const string ItemValidatorsPrefix = "itemvalidators_";

    /// <summary>
    /// The Text field of the host's validation rule items.
    /// </summary>
    public static readonly Sitecore.Data.ID ValidatorTextFieldId = new Sitecore.Data.ID("{A3F9C5E2-7B41-4D8A-9E16-2C5B7D0F3A91}");
  }
}

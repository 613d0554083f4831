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
  }
}

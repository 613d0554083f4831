using System.Web.UI;

namespace Sitecore.Web.UI.WebControls
{
  /// <summary>
  /// Represents a specialized type of <see cref="T:System.Web.UI.Page"/>
  /// that an ASP.NET application uses to render the content for a Sitecore popup.
  /// </summary>
  [FileLevelControlBuilder(typeof(PopupPageControlBuilder))]
  public class PopupSmartPage : PopupPage
  {
  }
}

/*
 * A div with the "tab" class whose Title, Name and Icon are read by TabStrip to build its header
 * links, and by TabCollection to look tabs up by name.
 */
namespace Sitecore.Web.UI.WebControls
{
  using System.ComponentModel;
  using System.Web.UI;
  using System.Web.UI.WebControls;
  using Sitecore.Web.UI.WebControls.Extensions;

  [ParseChildren(false), ToolboxData("<{0}:Tab runat=\"server\"></{0}:Tab>")]
  public class Tab : WebControl
  {
    public Tab() : base(HtmlTextWriterTag.Div)
    {
      this.AddClass("tab");
    }

    public string Title { get; set; }

    public string Name { get; set; }

    [UrlProperty, Bindable(true), DefaultValue("")]
    public string Icon { get; set; }
  }
}

/*
 * Renders a radio button list in which any item whose group attribute equals "1" is written as
 * emphasised text in place of its radio button; all other items render normally.
 */
namespace Sitecore.Web.UI.WebControls
{
  using System.IO;
  using System.Web.UI;
  using System.Web.UI.WebControls;
  using Sitecore.Web.Configuration;

  public class RadioButtons : RadioButtonList
  {
    /// <summary>
    /// Left empty, so the control does no automatic data binding before rendering and shows only
    /// the items it already holds.
    /// </summary>
    protected override void EnsureDataBound()
    {
    }

    protected override void RenderItem(ListItemType itemType, int repeatIndex, RepeatInfo repeatInfo, HtmlTextWriter writer)
    { 
      var item = this.Items[repeatIndex];

      if (item.Attributes[Constants.GroupAttributeKey] == "1")
      {
        writer.Write("<em>");
        writer.Write(item.Text);
        writer.Write("</em>");
        // Base rendering still runs for the group item, but into a null writer, so its input
        // markup is discarded.
        var blank = new HtmlTextWriter(TextWriter.Null);
        base.RenderItem(itemType, repeatIndex, repeatInfo, blank);
        return;
      }

      base.RenderItem(itemType, repeatIndex, repeatInfo, writer);
    }
  }
}

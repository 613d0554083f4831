/*
 * Attaches a client-side spinner to another control on the page. Pre-render registers the spinner
 * scripts. A render that writes output serializes text, type, icon, the endless flag and position
 * into a JSON options object. It then registers a startup script that calls the spinner method on
 * the target element, found by its client ID. The target is resolved only at render time, so an
 * unset or unknown target id fails there rather than earlier.
 */
namespace Sitecore.Web.UI.Controls.Miscellaneous
{
  using System;
  using System.ComponentModel;
  using System.IO;
  using System.Web.UI;
  using Sitecore.Data.Items;
  using Sitecore.Exceptions;
  using Sitecore.Reflection;
  using Sitecore.Serialization;
  using Sitecore.Web.UI.WebControls;
  using Sitecore.Web.UI.WebControls.Extensions;

  [ToolboxData("<{0}:Spinner runat=\"server\"/>")]
  public class Spinner : Control
  {
    [IDReferenceProperty]
    public string TargetControlId
    {
      get; 
      set;
    }

    public string Text { get; set; }

    [DefaultValue(SpinnerType.global)]
    public SpinnerType Type { get; set; }

    public bool IsEndless { get; set; }

    public string Position { get; set; }

    public string Icon { get; set; }

    /// <summary>
    /// Throws ArgumentNullException when no id is set, and ControlNotFoundException when
    /// FindControl returns null for the id.
    /// </summary>
    private Control TargetControl
    {
      get
      {
        if (this.TargetControlId == null)
        {
          throw new ArgumentNullException("TargetControlId");
        }

        var control = this.FindControl(this.TargetControlId);
        if (control == null)
        {
          throw new ControlNotFoundException(string.Format("Target control '{0}' was not found", this.TargetControlId));
        }

        return control;
      }
    }

    protected override void OnPreRender(EventArgs e)
    {
      base.OnPreRender(e);

      ScriptManager.GetCurrent(this.Page).RegisterSpinnerScripts(this);
    }

    protected override void Render(HtmlTextWriter writer)
    {
      base.Render(writer);

      // A render whose output is discarded into TextWriter.Null registers no startup script.
      if (writer.InnerWriter != TextWriter.Null)
      {
        // The type is sent as the enum member name, and a null or empty Position falls back to
        // "left".
        string options = JsonConvert.ToJson(
          new
          {
            text = this.Text,
            type = Enum.GetName(typeof(SpinnerType), this.Type),
            icon = this.Icon,
            isEndless = this.IsEndless,
            position = string.IsNullOrEmpty(this.Position) ? "left" : this.Position
          });

        var startup = new ScriptBuilder()
          .Selector("#{0}", this.TargetControl.ClientID)
          .Method("spinner")
          .Argument(options, false);

        ScriptManager.GetCurrent(this.Page).RegisterStartupScript(startup.ToString(), this);
      }
    }
  }
}

/*
 * Text box field control whose mode (single-line, multi-line or password) is fixed at construction
 * and applied to TextMode in GetControl. Text reads and writes through GetValue and SetValue,
 * which use the base Text, so multi-line values are newline-normalised whenever they are read.
 */
namespace Sitecore.Web.UI.WebControls
{
  using System;
  using Sitecore.Data.Items;
  using Sitecore.Utils;
  using Sitecore.Web.UI.HtmlControls;
  using System.Web.UI;
  using System.Web.UI.WebControls;
  using Sitecore.Web.UI.WebControls.Specialized;
  using IFieldControl = Sitecore.Web.UI.WebControls.Specialized.IFieldControl;

  [FieldControl("text"), FieldControl("memo", TextBoxMode.MultiLine), FieldControl("*"), FieldControl("Password", TextBoxMode.Password), ValidationProperty("Text"), FieldControl("Single-Line Text"), FieldControl("Multi-Line Text", TextBoxMode.MultiLine)]
  public class Textbox : TextBox, IFieldControl
  {
    private readonly TextBoxMode mode;

    public Textbox() : this(TextBoxMode.SingleLine)
    {
    }

    public Textbox(TextBoxMode mode)
    {
      this.mode = mode;
    }

    public string Source { get; set; }

    public Item Item { get; set; }

    /// <summary>
    /// Both accessors reach base.Text through GetValue and SetValue, so this override never calls
    /// itself.
    /// </summary>
    public override string Text
    {
      get { return GetValue(); }
      set { SetValue(value); }
    }

    public virtual Control GetControl(bool readOnly = false, bool enabled = true, bool visible = true)
    {
      if (readOnly)
      {
        // A password is never shown; other values come already sanitised or encoded from the read template.
        return new LiteralControl { Text = mode == TextBoxMode.Password ? string.Empty : Text, Visible = visible };
      }

      Visible = visible;
      TextMode = mode;

      if (!enabled)
      {
        Enabled = false;
      }
      else
      {
        Enabled = true;
      }

      return this;
    }

    public string GetValue()
    {
      // The check uses the constructor's mode, not TextMode, so it holds even before GetControl
      // has run.
      if (mode == TextBoxMode.MultiLine)
      {
        return StringUtil.FixNewline(base.Text);
      }

      return base.Text;
    }

    public void SetValue(string value)
    {
      base.Text = value;
    }

    protected override void OnInit(EventArgs e)
    {
      base.OnInit(e);
      // OnInit runs after markup attributes are applied, so any CssClass given in markup is
      // replaced here.
      CssClass = "field-value";
    }
  }
}

/*
 * Holds a client-side HTML template written as child markup and emits it as a <script
 * type='text/html'> block. The first read of Text renders the children to a string, trims spaces
 * and line breaks, and stores the result. Pre-render registers the block with the page under a key
 * built from the ID, or from the ClientID when the ID is empty.
 */
namespace Sitecore.Web.UI.WebControls
{
  using System;
  using System.ComponentModel;
  using System.IO;
  using System.Text;
  using System.Web.UI;

  [ToolboxItem(false), ParseChildren(false), PersistChildren(true)]
  public sealed class ClientTemplate : Control
  {
    private bool expanded;
    private string text;

    public bool IsEmpty
    {
      get
      {
        return string.IsNullOrEmpty(this.Text);
      }
    }

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DefaultValue("")]
    public string Text
    {
      get
      {
        // Expansion runs once; later reads return the stored text.
        if (!this.expanded)
        {
          this.ExpandCodeBlocks();
          this.expanded = true;
        }

        return this.text ?? string.Empty;
      }

      set
      {
        this.text = value;
      }
    }

    public void ExpandCodeBlocks()
    {
      var writer = new HtmlTextWriter(new StringWriter(new StringBuilder()));
      this.RenderControl(writer);
      
      var value = writer.InnerWriter.ToString().Trim(' ', '\r', '\n').Trim('\n');

      // When the children render to nothing, any text already set stays.
      if (!string.IsNullOrEmpty(value))
      {
        this.Text = value;
      }
    }

    public override string ToString()
    {
      return "<script id='" + this.ID + "' type='text/html'>" + this.Text + "</script>";
    }

    protected override void OnPreRender(EventArgs e)
    {
      base.OnPreRender(e);

      if (this.Page != null)
      {
        var clientId = this.ID;
        if (string.IsNullOrEmpty(clientId))
        {
          clientId = this.ClientID;
        }

        // The key includes the id, and RegisterClientScriptBlock adds a given type and key once,
        // so a second registration with the same id is ignored.
        this.Page.ClientScript.RegisterClientScriptBlock(typeof(Page), "client-template-" + clientId, this.ToString(), false);
      }
    }
  }
}

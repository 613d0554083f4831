/*
 * Renders a breadcrumb trail as a Repeater subclass that builds its own model instead of the
 * template-based one. Each data object becomes an entry with URL, title, icon and a 1-based index,
 * and the list is wrapped as { Breadcrumb = [...] }. At render time the model is serialized into a
 * startup script that calls the breadcrumb widget on this control's element.
 */
namespace Sitecore.Web.UI.WebControls
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Data;
  using System.IO;
  using System.Web.UI;
  using Newtonsoft.Json.Linq;
  using Sitecore.Serialization;
  using Sitecore.Web.UI.WebControls.Extensions;

  [ToolboxData("<{0}:BreadCrumb runat=\"server\"/>"), Designer(typeof(ComplexControlDesigner))]
  public class BreadCrumb : Repeater
  {
    public BreadCrumb()
    {
      // Titles come from the DisplayName field unless TitleField is changed.
      this.TitleField = "DisplayName";

      this.AddClass("breadCrumb");
    }

    public string IconField { get; set; }
    public string TitleField { get; set; }
    public string UrlField { get; set; }

    protected override object BindDataModel(IEnumerable data)
    {
      var list = new List<object>();
      int index = 1;
      foreach (object dataObject in data)
      {
        // A null icon becomes an empty string and spaces become %20, so "my icon.png" gives
        // "my%20icon.png"; Index counts 1, 2, 3 in data order.
        list.Add(new 
        {
          Url = this.GetValue(this.UrlField, dataObject),
          Title = this.GetValue(this.TitleField, dataObject),
          Icon = (this.GetValue(this.IconField, dataObject) ?? string.Empty).Replace(" ", "%20"),
          Index = index
        });
        index++;
      }

      return new { Breadcrumb = list };
    }

    protected override void OnPreRender(EventArgs e)
    {
      base.OnPreRender(e);
      ScriptManager.GetCurrent(this.Page).RegisterBreadCrumbScripts(this);
    }

    protected virtual void RegisterStartupScript()
    {
      // The data option is added only when DataModel is not null; name carries the UniqueID.
      var builder = new ScriptBuilder()
        .Selector("#{0}", this.ClientID)
        .Method("breadcrumb")
          .Option("data", JsonConvert.ToJson(this.DataModel), v => this.DataModel != null, true)
          .Option("name", this.UniqueID);

      ScriptManager.GetCurrent(this.Page).RegisterStartupScript(builder.ToString(), this);
    }

    protected override void Render(HtmlTextWriter writer)
    {
      base.Render(writer);

      // A render whose output is discarded registers no script.
      if (writer.InnerWriter == TextWriter.Null)
      {
        return;
      }

      this.RegisterStartupScript();
    }

  }
}

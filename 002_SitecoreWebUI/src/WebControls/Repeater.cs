/*
 * Abstract data-bound control that renders items on the client from a ClientTemplate. Binding
 * scans the template for ${...} placeholders and reads each named value from every data object.
 * Each object is serialized into a raw JSON object holding only those values. Rendering then
 * registers a startup script that starts the client widget with the template, data, paging,
 * sorting and name options. Binding may rewrite the template text so its placeholders match the
 * JSON key names.
 */
namespace Sitecore.Web.UI.WebControls
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Data;
  using System.IO;
  using System.Linq;
  using System.Text;
  using System.Text.RegularExpressions;
  using System.Web.UI;
  using System.Web.UI.WebControls;
  using Newtonsoft.Json;
  using Newtonsoft.Json.Linq;
  using Sitecore.Diagnostics;
  using Sitecore.Reflection;
  using Sitecore.Serialization;
  using Sitecore.Web.UI;
  using Sitecore.Web.UI.WebControls.Extensions;
  using JsonConvert = Sitecore.Serialization.JsonConvert;

  [ParseChildren(true, "Template"), PersistChildren(false), ToolboxData("<{0}:Repeater runat=server /></{0}:Repeater>")]    
  public abstract class Repeater : StateDataBoundControl
  {
    public virtual ClientTemplate Template { get; set; }

    protected string LoadMoreHolderSelector { get; set; }

    protected virtual string WidgetName { get { return "repeater"; } }

    protected override object BindDataModel(IEnumerable data)
    {
      IEnumerable<string> options = Enumerable.Empty<string>();
      MatchCollection matches;

      if (this.Template != null && !string.IsNullOrEmpty(this.Template.Text))
      {
        // The lazy pattern takes the shortest ${...} span, so "${Name} ${Fields.Title}" yields
        // "${Name}" and "${Fields.Title}".
        matches = Regex.Matches(this.Template.Text, @"\$\{.*?}", RegexOptions.IgnoreCase | RegexOptions.Multiline);

        // Trimming "$" and "}" and then "{" leaves the bare name, so "${Fields.Title}" gives
        // "Fields.Title".
        options = from Match m in matches
                  where m.Success
                  select m.Value.Trim('$', '}').Trim('{');
      }

      var result = new List<object>();
      
      IDictionary<string, string> serial_options = new Dictionary<string, string>();

      foreach (var option in options)
      {
          // A dotted name is still read by its full path but written under an underscore key, and
          // the template is rewritten to match: "Fields.Title" is read with
          // GetValue("Fields.Title") and emitted as Fields_Title.
          if (option.Contains("."))
          {
              var name = option.Replace(".", "_");
              serial_options[option] = name;
              this.Template.Text = this.Template.Text.Replace("${" + option + "}", "${" + name + "}");
          }
          else
          {
              // Dictionary keys merge repeated placeholders, so each value is written once per
              // object.
              serial_options[option] = option;
          }
      }
      
      foreach (var dataObject in data)
      {
        var builder = new StringBuilder();
        using (var writer = new JsonTextWriter(new StringWriter(builder)))
        {
           writer.WriteStartObject();
          
          foreach (var serial_option in serial_options)
          {
              writer.Write(serial_option.Value, this.GetValue(serial_option.Key, dataObject));
          }

          writer.WriteEndObject();
        }

        // JRaw keeps the text as a JSON object, so serializing the model embeds it as is rather
        // than as a quoted string.
        result.Add(new JRaw(builder.ToString()));
      }
      
      return result.ToArray();
    }

    protected override void OnPreRender(EventArgs e)
    {
      base.OnPreRender(e);

      ScriptManager.GetCurrent(this.Page).RegisterRepeaterScripts(this);
    }

    protected override void OnInit(EventArgs e)
    {
      base.OnInit(e);

      if (this.Page != null)
      {
        this.Page.Initialize();
        ScriptManager.GetCurrent(this.Page).RegisterNetajaxScriptBlock(this);
      }
    }

    protected override void Render(HtmlTextWriter writer)
    {
      base.Render(writer);

      // A script is registered only when there is a model and a non-empty template, and the render
      // writes output.
      if (this.DataModel != null && this.Template != null && !string.IsNullOrEmpty(this.Template.Text) && writer.InnerWriter != TextWriter.Null)
      {
        this.RegisterStarupScript();
      }
    }

    private void RegisterStarupScript()
    {
      // Page is 1-based and left out on the first page, so PageIndex 2 sends page 3. Sord is left
      // out when ascending, sidx is sent only with a sort column, and enablePaging is sent only
      // when PageSize is not int.MaxValue.
      var builder = new ScriptBuilder()
        .Selector("#{0}", this.ClientID)
        .Method(this.WidgetName ?? "repeater")
          .Option("template", this.Template != null ? this.Template.Text : string.Empty, v => !string.IsNullOrEmpty(v))
          .Option("data", JsonConvert.ToJson(this.DataModel), v => this.DataModel != null, true)
          .Option("page", this.PageIndex + 1, v => v != 1)
          .Option("sord", this.SortDirection == SortDirection.Ascending ? "asc" : "desc", v => v != "asc")
          .Option("sidx", this.SortColumn, v => !string.IsNullOrEmpty(this.SortColumn))
          .Option("enablePaging", true, v => this.PageSize != int.MaxValue)
          .Option("loadMoreHolderSelector", LoadMoreHolderSelector, v => !string.IsNullOrEmpty(LoadMoreHolderSelector))
          .Option("callbackid", this.ClientID)
          .Option("name", this.UniqueID);

      ScriptManager.GetCurrent(this.Page).RegisterStartupScript(builder.ToString(), this);
    }
  }
}

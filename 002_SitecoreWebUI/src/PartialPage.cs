/*
 * Renders a chosen set of controls as one JSON object for a partial page update, instead of the
 * full HTML page. Render opens a "controls" object keyed by each control's ClientID. When the page
 * has a form, the controls are rendered inside the form's render delegate; otherwise they are
 * rendered directly. The form's own markup goes to a scratch writer, and the view state and event
 * validation hidden inputs are copied out of it as extra entries. RenderStartupScripts then writes
 * beside "controls", and the response is ended as uncached JSON.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using Newtonsoft.Json;
using Sitecore.Serialization;
using Sitecore.StringExtensions;
using Sitecore.Utils;
using Sitecore.Web.UI.WebControls.Extensions;
using Sitecore.Diagnostics;

namespace Sitecore.Web.UI
{
  using System;
  using System.Linq;
  using System.Web.UI.HtmlControls;

  internal partial class PartialPage
  {
    public PartialPage([NotNull] Page page)
    {
      Assert.ArgumentNotNull(page, "page");

      this.Page = page;
    }

    public Page Page { get; private set; }

    public void Render([NotNull] HtmlTextWriter output, [NotNull] IEnumerable<Control> controls)
    {
      // A pending redirect is left untouched, so its response is not mixed with JSON output.
      if (this.Page.Response.IsRequestBeingRedirected)
      {
        return;
      }

      this.responseWriter = new JsonTextWriter(output);
      this.responseWriter.WriteStartObject();
      this.responseWriter.WritePropertyName("controls");
      this.responseWriter.WriteStartObject();

      var form = this.Page.Form;
      var writer = new HtmlTextWriter(new StringWriter(new StringBuilder()));
      if (form != null)
      {
        // The delegate replaces the form's normal child rendering. The form's own markup,
        // including its hidden inputs, lands in the scratch writer, while the controls go to the
        // JSON writer.
        form.SetRenderMethodDelegate((o, c) => this.RenderForm(c, controls));
        form.RenderControl(writer);
      }
      else
      {
        this.RenderControls(controls);
      }

      // With no controls, no hidden fields are added. Without a form the scratch writer stays
      // empty and nothing would match anyway.
      if (controls.Count() > 0)
      {
        this.RenderHiddenFields(writer);
      }

      this.responseWriter.WriteEndObject();

      this.RenderStartupScripts(controls);

      this.responseWriter.WriteEndObject();
      this.Page.Response.Cache.SetCacheability(HttpCacheability.NoCache);
      this.Page.Response.ContentType = "application/json";
      // Ending the response stops the rest of the page pipeline, so nothing is appended after the
      // JSON.
      this.Page.Response.End();
    }

    /// <summary>
    /// Matches a self-closing input whose id is __VIEWSTATE or __EVENTVALIDATION, where the id
    /// attribute is followed by a space.
    /// </summary>
    private static readonly string hiddenSystemFieldsRegex = "<input [^>]*?id=\"(__VIEWSTATE|__EVENTVALIDATION)\" [^>]*?/>";
    /// <summary>
    /// The lookbehind captures the text inside each id or value attribute, in the order they
    /// appear.
    /// </summary>
    private static readonly string valueAndIdAttributeRegex = "(?<=\\b(id|value)=\")[^\"]*";
    private JsonTextWriter responseWriter;

    private void EnsureEventValidationValue(System.Web.UI.Control container)
    {
      if (!container.Page.EnableEventValidation)
      {
        return;
      }

      // We need to render control to provide correct __EVENTVALIDATION value
      var writer = new HtmlTextWriter(TextWriter.Null);
      // The rendered output is discarded to TextWriter.Null; only the side effect of rendering is
      // needed.
      foreach (Control control in container.Controls)
      {
        control.RenderControl(writer);
      }
    }

    private void RenderControls(IEnumerable<Control> controls)
    {
      // Each control's HTML becomes a JSON property named by its ClientID, so two controls with
      // the same ClientID give duplicate property names.
      controls.ForEach((c, index) => this.responseWriter.Write(c.ClientID, c.RenderControl()));
    }

    private void RenderForm(Control container, IEnumerable<Control> controls)
    {
      this.EnsureEventValidationValue(container);

      this.RenderControls(controls);
    }

    private void RenderHiddenFields(HtmlTextWriter writer)
    {
      if (!this.Page.EnableEventValidation && !this.Page.EnableViewState)
      {
        return;
      }

      var hiddenFields = Regex.Matches(writer.InnerWriter.ToString(), hiddenSystemFieldsRegex, RegexOptions.Multiline | RegexOptions.IgnoreCase).OfType<Match>().Where(m => m.Success).Select(m => m.Value);

      foreach (var hiddenField in hiddenFields)
      {
        var valueAndId = Regex.Matches(hiddenField, valueAndIdAttributeRegex);
        // The first capture is taken as the id and the second as the value. For example,
        // id="__VIEWSTATE" ... value="abc" yields property __VIEWSTATE holding a fresh input with
        // value abc.
        if (valueAndId.Count == 2)
        {
          var id = valueAndId[0].Value;
          var value = valueAndId[1].Value;
          this.responseWriter.WritePropertyName(id);
          this.responseWriter.WriteValue("<input value=\"{1}\" type=\"hidden\" id=\"{0}\" name=\"{0}\"/>".FormatWith(id, value));
        }
      }
    }
  }
}

using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using Sitecore.Web.UI.WebControls.Extensions;

namespace Sitecore.Web.UI
{
  internal partial class PartialPage
  {
    /// <summary>
    /// Writes "scripts": the startup scripts registered for the page itself or for the sent
    /// controls and their descendants, which the client runs after it has put the controls in.
    /// </summary>
    private void RenderStartupScripts(IEnumerable<Control> controls)
    {
      var sent = new HashSet<Control>(controls.SelectMany(c => c.Controls.Flatten<Control>().Concat(new[] { c })));
      var scriptManager = ScriptManager.GetCurrent(this.Page);
      var scripts = scriptManager == null
        ? Enumerable.Empty<string>()
        : scriptManager.GetRegisteredStartupScripts().Where(s => s.Control == this.Page || sent.Contains(s.Control)).Select(s => s.Script).Distinct();

      this.responseWriter.WritePropertyName("scripts");
      this.responseWriter.WriteStartArray();
      foreach (string script in scripts)
      {
        this.responseWriter.WriteValue(script);
      }

      this.responseWriter.WriteEndArray();
    }
  }
}

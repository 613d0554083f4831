/*
 * Builds one labelled row of a field editor. Instantiating only hooks the container's DataBinding
 * event, so the row is built when data binding runs. The handler then picks the field's read or
 * edit template and adds a 'field' panel with an optional importance attribute. It wraps the
 * template's output in an editor div and appends a translated title label.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using Sitecore.Utils;
using Sitecore.Web.UI.WebControls.Extensions;


#endregion

namespace Sitecore.Web.UI.WebControls
{
  public class FieldRowTemplate : ITemplate
  {
    #region Constructors and Destructors

    public FieldRowTemplate([NotNull] DataField templateField)
    {
      this.Field = templateField;
    }

    #endregion

    #region Public Properties        
    protected DataField Field { get; private set; }

    #endregion

    #region Public Methods and Operators

    public void InstantiateIn([NotNull] Control container)
    {
      // Building is deferred to DataBinding; if the container is never data-bound, no row is
      // rendered.
      container.DataBinding += this.OnDataBinding;

    }

    #endregion

    #region Private Methods

    private void OnDataBinding([NotNull] object sender, [NotNull] EventArgs e)
    {
      var fieldTemplate = this.Field.ReadOnly ? this.Field.ReadTemplate : this.Field.EditTemplate;

      // A missing template for the current mode leaves the container empty.
      if (fieldTemplate == null)
        return;

      var panel = new Panel { CssClass = "field" };

      if ( this.Field.Importance != Importance.Default ) {
        // The enum is written as its numeric byte value.
        panel.SetAttribute("data-importance", ( (byte)this.Field.Importance ).ToString());
      }

      var container = (Control)sender;
      container.Controls.Add(panel);

      if (this.Field.ReadOnly)
      {
        // Read-only rows get one class per template type, base type first: for a subclass X of
        // FieldReadTemplate the walk yields x then fieldreadtemplate, reversed to
        // 'editor-ro-fieldreadtemplate editor-ro-x'.
        panel.Controls.Add($"<div class='editor-ro {string.Join(" ", GetTemplateTypeCssClasses(this.Field.ReadTemplate).Reverse().ToArray())}'>");
        }
        else
        {
        panel.Controls.Add("<div class='editor'>");
      }

      var fieldContainer = new Control();
      panel.Controls.Add(fieldContainer);

      fieldTemplate.InstantiateIn(fieldContainer);

      panel.Controls.Add("</div>");

      // The label is added after the template has been instantiated, so it reads
      // AssociatedControlId as it stands at that point.
      if (!string.IsNullOrEmpty(this.Field.Title))
      {
        panel.Controls.Add(LabelFor(this.Field.Title, this.Field.AssociatedControlId));
      }
    }

    private IEnumerable<string> GetTemplateTypeCssClasses(ITemplate template)
    {
      if ( template != null ) {
        var templateType = template.GetType();

        // The do-while yields the template's own type unconditionally, then climbs to base types
        // for as long as each still implements ITemplate; a type directly under object yields one
        // name.
        do {
          var templateName = templateType.Name;

          if ( !string.IsNullOrEmpty(templateName) ) {
            yield return "editor-ro-" + (templateName.ToLower());
          }

          templateType = templateType.BaseType;

        } while ( templateType != null && templateType.GetInterfaces().Any(x => x == typeof(ITemplate)) );
      }
    }


    private Control LabelFor([NotNull] string title, [CanBeNull] string controlId)
    {
      // Read-only rows get no AssociatedControlID, so ASP.NET renders the label as a span rather
      // than a label element.
      return new Label
      {
        CssClass = "title",
        Text = (title ?? string.Empty).Translate(),
        AssociatedControlID = this.Field.ReadOnly ? null : controlId
      };
    }

    #endregion
  }
}

/*
 * Builds the markup of one variant inside an ABNVariant: a fieldset whose legend holds the title
 * and the header template, then a div with an optional thumbnail and the content template. Literal
 * markup strings and template controls are added in one sequence, so the order of the Add calls
 * produces the HTML nesting. The container is cast to ABNVariant without a check, so any other
 * container type throws.
 */
using System.Linq;
using System.Web.UI;
using Sitecore.StringExtensions;
using Sitecore.Data.Items;
using Sitecore.Utils;
using Sitecore.Diagnostics;
using Sitecore.Web.UI.WebControls.Extensions;

namespace Sitecore.Web.UI.WebControls
{
  /// <summary>
  /// Decorates given templates
  /// </summary>
  public class AbnVariableDecoratorTemplate : ITemplate
  {
    private bool showThumbnail = true;

    private string title = string.Empty;

    public AbnVariableDecoratorTemplate(ABNTest owner, ITemplate header, ITemplate content)
    {
      Assert.ArgumentNotNull(owner, "owner");
      Header = header;
      Content = content;
      Owner = owner;
    }

    public ITemplate Content { get; private set; }

    public ITemplate Header { get; private set; }

    protected ABNTest Owner { get; private set; }

    public bool ShowThumbnail
    {
      get
      {
        return this.showThumbnail;
      }

      set
      {
        this.showThumbnail = value;
      }
    }

    public string Title
    {
      get
      {
        return this.title;
      }

      set
      {
        this.title = value;
      }
    }

    public void InstantiateIn(Control container)
    {
      var variable = (ABNVariant)container;
      var variableItem = variable.Item;

      container.Controls.Add("<fieldset class='abn-item' display-index='{0}'>".FormatWith(variable.DisplayIndex));

      container.Controls.Add("<legend><span class='p-title'><span>" + Title + "</span></span>");

      if (Header != null)
      {
        Header.InstantiateIn(container);

        // Only the first Actions control that Flatten finds in the header output is adjusted.
        var actions = container.Controls.Flatten<Actions>().FirstOrDefault();

        // A data source ID that resolves to a DataSourceControl is replaced by that control's
        // UniqueID.
        if ((actions != null) && (!string.IsNullOrEmpty(actions.DataSourceID)))
        {
          var dataSource = actions.DataSourceObject;

          if (dataSource is DataSourceControl)
          {
            actions.DataSourceID = ((DataSourceControl)dataSource).UniqueID;
          }
        }

        if (actions != null)
        {
          // Whenever Actions asks for a model, it gets this variant container.
          actions.RequireModel += delegate(object o, RequireModelEventArgs e) { e.SetModel(container); };
          actions.AddToAttribute(Web.Configuration.Constants.UpdateControlsAttributeKey, string.Empty);
          container.Controls.Remove(actions);
          // With the fieldset and legend literals at positions 0 and 1, position 3 puts Actions
          // after the first other header control and before the closing legend.
          container.Controls.AddAt(3, actions);
        }
      }

      // Appended after the legend and the header controls, so the legend closes before the content.
      container.Controls.Add("</legend>");
      container.Controls.Add("<div>");
      if (ShowThumbnail)
      {
        // The item's "__Thumbnail" field is tried first at large size; an empty URL falls back to
        // an image derived from the container.
        var imageUrl = ImageUtil.GetImageUrl(variableItem, "__Thumbnail", ImageDimension.Large);
        if (string.IsNullOrEmpty(imageUrl))
        {
          imageUrl = ImageUtil.GetImageUrl(container, null, ImageDimension.Large);
        }
        container.Controls.Add("<img src='{0}' alt='{1}' />".FormatWith(imageUrl, this.Title));
      }

      if (Content != null)
      {
        Content.InstantiateIn(container);
      }

      container.Controls.Add("</div>");
      container.Controls.Add("</fieldset>");
    }
  }
}

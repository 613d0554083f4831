/*
 * Placeholder that shows a translated title in a Label. The label is added to its own children
 * only at pre-render, so it comes after any child controls added earlier.
 */
using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using Sitecore.Diagnostics;
using Sitecore.Utils;

namespace Sitecore.Web.UI.WebControls
{
  public class HeaderControl : PlaceHolder
  {
    #region Fields

    private readonly Label title;

    #endregion

    #region Constructors and Destructors


    public HeaderControl()
    {
      this.title = new Label();
    }

    #endregion

    #region Public Properties

    [Themeable(false)]
    [Filterable(true)]
    [EditorBrowsable(EditorBrowsableState.Always)]
    [Category("Appearance")]
    [DefaultValue(null)]
    public string Title
    {
      get
      {
        return title.Text;
      }
      set
      {
        // Null becomes empty before translation; the getter returns the translated text, not the
        // value that was set.
        title.Text = (value ?? string.Empty).Translate();
      }
    }

    #endregion

    #region Protected Methods

    /// <summary>
    /// Raises the <see cref="E:System.Web.UI.Control.PreRender"/> event.
    /// </summary>
    /// <param name="e">The <see cref="T:System.EventArgs"/> object that contains the event data.</param>
    protected override void OnPreRender(EventArgs e)
    {
      base.OnPreRender(e);

      // Adding the label here rather than in the constructor places it last among the children.
      this.Controls.Add(this.title);
    }

    #endregion
  }
}

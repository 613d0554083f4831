/*
 * A hidden input that can post back when its value changes on the client. When AutoPostBack is set
 * and ValueChanged has handlers, it renders an onchange script. The postback raises ValueChanged
 * and then the base data-changed event.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Sitecore.Utils;

namespace Sitecore.Web.UI.WebControls
{
  internal class HiddenInput : HtmlInputHidden, IPostBackEventHandler
  {
    [Themeable(false), DefaultValue(false)]
    public virtual bool AutoPostBack { get; set; }

    public event EventHandler<EventArgs> ValueChanged;

    public void RaisePostBackEvent(string eventArgument)
    {
      InvokeValueChanged(EventArgs.Empty);
      RaisePostDataChangedEvent();
    }

    protected override bool LoadPostData(string postDataKey, NameValueCollection postCollection)
    {

      string oldValue = this.Value;
      string newValue = postCollection[postDataKey];

      // The comparison is ordinal, so a change in case alone counts as a change and makes this
      // return true.
      if (!oldValue.Equals(newValue, StringComparison.Ordinal))
      {
        this.Value = newValue;
        return true;
      }

      return base.LoadPostData(postDataKey, postCollection);
    }

    protected override void RenderAttributes(HtmlTextWriter writer)
    {
      // The script is written only when there is a page and ValueChanged.IsEmpty() is false.
      if (AutoPostBack && Page != null && !ValueChanged.IsEmpty())
      {
        var options = new PostBackOptions(this, string.Empty);
        string text = Page.ClientScript.GetPostBackEventReference(options, true);
        // Writes onchange="..." straight into the tag, before the base attributes.
        writer.Write(string.Join(string.Empty, new[] { " ", HtmlTextWriterAttribute.Onchange.ToString().ToLower(), "=\"", text, "\"" }));
      }

      base.RenderAttributes(writer);
    }

    private void InvokeValueChanged(EventArgs e)
    {
      if (this.ValueChanged != null)
      {
        this.ValueChanged(this, e);
      }
    }
  }
}

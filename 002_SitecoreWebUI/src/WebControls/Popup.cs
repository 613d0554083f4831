using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using System.Web.UI.Design;
using System.Web.UI.WebControls;
using Sitecore;
using Sitecore.Text;
using Sitecore.Utils;
using Sitecore.Web.UI.WebControls.Extensions;

namespace Sitecore.Web.UI.WebControls
{
  /// <summary>
  /// Represents a control that displays a popup screen.
  /// </summary>
  /// <seealso cref="T:Sitecore.Web.UI.WebControls.ProgressBar" />
  /// <seealso cref="T:Sitecore.Web.UI.WebControls.PopupSmartPage" />
  /// <seealso cref="P:Sitecore.Web.UI.WebControls.Popup.Type" />
  /// <seealso cref="P:Sitecore.Web.UI.WebControls.Popup.Title" />
  /// <seealso cref="P:Sitecore.Web.UI.WebControls.Popup.Url" />
  /// <seealso cref="P:Sitecore.Web.UI.WebControls.Popup.Parameters" />
  /// <seealso cref="E:Sitecore.Web.UI.WebControls.Popup.PopupShow" />
  /// <seealso cref="E:Sitecore.Web.UI.WebControls.Popup.PopupClose" />
  /// <seealso cref="E:Sitecore.Web.UI.WebControls.Popup.PopupCancel" />
  /// <seealso cref="P:Sitecore.Web.UI.WebControls.Popup.Result" />
  /// <seealso cref="P:Sitecore.Web.UI.WebControls.Popup.IsItemUpdated" />
  /// <seealso cref="M:Sitecore.Web.UI.WebControls.Popup.Show" />
  /// <seealso cref="M:Sitecore.Web.UI.WebControls.Popup.Close" />
  [Designer(typeof (ComplexControlDesigner))]
  public class Popup : WebControl, IPostBackEventHandler
  {
    /// <summary>
    /// Filled by callers or PopupShow handlers before rendering; its entries go into the handle
    /// passed to the dialog.
    /// </summary>
    private readonly NameValueCollection parameters;
    private string title;
    private bool registerShow;
    private bool registerClose;
    /// <summary>
    /// Url as it stood at OnInit, so a later Url change can be detected when scripts are
    /// registered.
    /// </summary>
    private string urlState;

    /// <summary>
    /// Occurs when the popup window is closed.
    /// </summary>
    [Category("Behavior")]
    public event EventHandler<EventArgs> PopupClose;

    /// <summary>
    /// Occurs when the <see cref="M:Sitecore.Web.UI.WebControls.Popup.Show" /> method is called.
    /// </summary>
    /// <remarks>
    /// You can add custom parameters inside the <c>PopupShow</c> event handler.
    /// </remarks>
    /// <example>
    /// The following example shows how to add custom PopupShow event handler:
    /// <code language="Html">
    /// <![CDATA[ 
    /// <customsc:Popup 
    ///   runat="server" 
    ///   title="Contact Us" 
    ///   url="popup.aspx"
    ///   type="Dialog"
    ///   parameters="hdl|l|m"
    ///   onpopupshow="ShowPopup" />
    /// ]]>
    /// </code>
    /// </example>
    [Category("Behavior")]
    public event EventHandler<EventArgs> PopupShow;

    /// <summary>
    /// Occurs when the popup window is canceled.
    /// </summary>
    [Category("Behavior")]
    public event EventHandler<EventArgs> PopupCancel;

    /// <summary>
    /// Initializes a new instance of the <see cref="Popup" /> class.
    /// </summary>
    public Popup()
      : base(HtmlTextWriterTag.A)
    {
      this.AddClass("popup");
      this.parameters = new NameValueCollection();
    }

    /// <summary>
    /// Gets or sets the type of popup window.
    /// </summary>
    /// <seealso cref="M:Sitecore.Web.UI.WebControls.Popup.Show" />
    /// <seealso cref="M:Sitecore.Web.UI.WebControls.Popup.Close" />
    public PopupType Type { get; set; }

    /// <summary>
    /// Gets or sets a value specifying the title for the popup window.
    /// </summary>
    public string Title
    {
      get
      {
        return this.title;
      }
      set
      {
        // Null becomes empty before translating, so Title is never null after a set.
        this.title = Sitecore.Utils.StringExtensions.Translate(value ?? string.Empty, new object[0]);
      }
    }

    /// <summary>
    /// Gets or sets a value specifying the URI of the web form or resource to load.
    /// </summary>
    [Editor("System.Web.UI.Design.UrlEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof (UITypeEditor))]
    [UrlProperty("*.aspx")]
    [Themeable(false)]
    [DefaultValue("")]
    public string Url { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether a popup window is updated.
    /// </summary>
    /// <value><c>true</c> if the popup window is updated; otherwise, <c>false</c>.</value>
    public bool IsItemUpdated { get; private set; }

    /// <summary>
    /// Gets the parameters for a popup window.
    /// </summary>
    public virtual NameValueCollection Parameters
    {
      get
      {
        return this.parameters;
      }
    }

    /// <summary>
    /// Gets the value returned by the popup window.
    /// </summary>
    [DefaultValue((string) null)]
    public string Result { get; private set; }

    /// <summary>
    /// Initializes a popup window.
    /// </summary>
    public virtual void Show()
    {
      // Handlers run before the flags are set, so they can still add Parameters or change Url.
      this.InvokeHandler(this.PopupShow, EventArgs.Empty);
      this.registerShow = true;
      // Show cancels any close pending in the same request.
      this.registerClose = false;
      // Re-renders the link in the partial response so its startup script reaches the client.
      System.Web.UI.ScriptManager.GetCurrent(this.Page).UpdateControl(this);
    }

    /// <summary>
    /// Closes a popup window.
    /// </summary>
    public virtual void Close()
    {
      this.InvokeHandler(this.PopupClose, EventArgs.Empty);
      // registerShow stays as it is, so Show then Close in one request emits open and then close.
      this.registerClose = true;
      System.Web.UI.ScriptManager.GetCurrent(this.Page).UpdateControl(this);
    }

    /// <summary>
    /// Raises the post back event.
    /// </summary>
    /// <param name="eventArgument">The event argument.</param>
    public void RaisePostBackEvent(string eventArgument)
    {
      if (!string.IsNullOrEmpty(eventArgument))
      {
        // The argument has the form "command:handle:result:updated", with at most four parts.
        // The updated flag follows the last ':', so a result holding ':' is kept whole. For
        // "close:h1:ok:true", the Result is "ok" and IsItemUpdated is true. An argument with no ':'
        // has only one part, so reading the second part throws.
        string[] strArray = eventArgument.Split(new char[1]
        {
          ':'
        }, 3);
        if (strArray.Length > 2)
          strArray = strArray.Take(2).Concat(Regex.Split(strArray[2], ":(?=[^:]*$)")).ToArray();
        if (!string.IsNullOrEmpty(strArray[1]))
          Web.WebUtil.RemoveSessionValue(strArray[1]);
        if (strArray[0] == "cancel")
        {
          this.InvokeHandler(this.PopupCancel, EventArgs.Empty);
          return;
        }
        if (strArray[0] == "close")
        {
          if (strArray.Length > 2 && !string.IsNullOrEmpty(strArray[2]))
            this.Result = strArray[2];
          if (strArray.Length > 3)
          {
            bool result;
            // An unparsable value counts as false, because TryParse sets the result to false when
            // it fails.
            bool.TryParse(strArray[3], out result);
            this.IsItemUpdated = result;
          }
          this.InvokeHandler(this.PopupClose, EventArgs.Empty);
          // A command other than cancel or close raises no event. An empty argument raises
          // PopupShow instead.
          return;
        }
      }
      else
        this.InvokeHandler(this.PopupShow, EventArgs.Empty);
    }

    /// <summary>
    /// Adds a list of attribute names and values to an HTML element.
    /// </summary>
    /// <param name="writer">The output stream that contains markup.</param>
    protected override void AddAttributesToRender(HtmlTextWriter writer)
    {
      base.AddAttributesToRender(writer);
      // The link points to Url, and its name is the UniqueID, which ties postbacks back to this
      // control.
      writer.AddAttribute(HtmlTextWriterAttribute.Href, this.Url);
      writer.AddAttribute(HtmlTextWriterAttribute.Name, this.UniqueID);
    }

    /// <summary>
    /// Initializes the ScriptManager component and popup window.
    /// </summary>
    /// <param name="e">An <see cref="T:System.EventArgs"/> object that contains the event data.</param>
    protected override void OnInit(EventArgs e)
    {
      base.OnInit(e);
      // Taken before any postback handler or Show can change Url.
      this.urlState = this.Url;
      if (this.Page == null)
        return;
      this.Page.Initialize();
      System.Web.UI.ScriptManager.GetCurrent(this.Page).RegisterNetajaxScriptBlock(this);
    }

    /// <summary>
    /// Use this method to register the JavaScript code.
    /// </summary>
    /// <param name="e">An <see cref="T:System.EventArgs"/> object that contains the event data.</param>
    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      if (this.Page == null)
        return;
      System.Web.UI.ScriptManager scriptManager = System.Web.UI.ScriptManager.GetCurrent(this.Page);
      if (scriptManager == null)
        return;
      scriptManager.RegisterPopupScripts(this);
    }

    /// <summary>
    /// Registers JavaScript code for the popup window.
    /// </summary>
    /// <param name="e">An <see cref="T:System.EventArgs"/> object that contains the event data.</param>
    protected override void OnPreRender(EventArgs e)
    {
      base.OnPreRender(e);
      System.Web.UI.ScriptManager.GetCurrent(this.Page).RegisterPopupScripts(this);
    }

    /// <summary>
    /// Renders the control and registers the startup scripts.
    /// </summary>
    /// <param name="writer">The writer that receives the contents.</param>
    protected override void Render(HtmlTextWriter writer)
    {
      base.Render(writer);
      // Renders into TextWriter.Null, as in a measuring pass, skip script registration so scripts
      // are not added twice.
      if (writer.InnerWriter == TextWriter.Null)
        return;
      this.RegisterStartupScripts();
    }

    /// <summary>
    /// Registers the startup scripts.
    /// </summary>
    protected virtual void RegisterStartupScripts()
    {
      // The type option is written only for non-modal types. ModalDialog leaves it out and relies
      // on the client default.
      ScriptBuilder scriptBuilder = new ScriptBuilder((string) null).Selector("#{0}", new object[1]
      {
        (object) this.ClientID
      }).Method("popupdialog").Option("type", this.Type.ToString().ToLower(), (Func<string, bool>) (v => this.Type != PopupType.ModalDialog), false);
      if (this.registerShow)
      {
        string str = null;
        // Without parameters no handle is created, and the hdl option is dropped by its predicate.
        if (this.Parameters.Count > 0)
        {
          UrlHandle urlHandle = new UrlHandle();
          foreach (string allKey in this.Parameters.AllKeys)
            urlHandle[allKey] = this.Parameters[allKey];
          UrlString newUrl = new UrlString(this.Url);
          // Adds the handle to a copy of Url, but only the handle string is used. The dialog reads
          // the parameters from the handle.
          urlHandle.Add(newUrl);
          str = urlHandle.Handle;
        }
        scriptBuilder.Method("open", "popupdialog");
        scriptBuilder.Option("hdl", str, (Func<string, bool>) (s => !string.IsNullOrEmpty(s)), false);
        // If Url changed since OnInit, the link must re-render so its href is current.
        if (this.urlState != this.Url)
          System.Web.UI.ScriptManager.GetCurrent(this.Page).UpdateControl(this);
      }
      if (this.registerClose)
        scriptBuilder.Method("close", "popupdialog");
      System.Web.UI.ScriptManager scriptManager = System.Web.UI.ScriptManager.GetCurrent(this.Page);
      string script = scriptBuilder.ToString();
      Control control;
      // A plain render ties the script to this control, so it runs again whenever the control is
      // re-rendered. An open or close ties it to the page instead, so it is emitted in the current
      // response.
      if (!this.registerShow && !this.registerClose)
        control = (Control) this;
      else
        control = (Control) this.Page;
      scriptManager.RegisterStartupScript(script, control);
    }

    /// <summary>
    /// Renders children.
    /// </summary>
    /// <param name="writer">The writer that receives the contents.</param>
    protected override void RenderChildren(HtmlTextWriter writer)
    {
      // The title text is the only content of the link, and child controls are never rendered.
      writer.Write(this.Title);
    }

    private void InvokeHandler(EventHandler<EventArgs> handler, EventArgs e)
    {
      if (handler == null)
        return;
      handler((object) this, e);
    }
  }
}

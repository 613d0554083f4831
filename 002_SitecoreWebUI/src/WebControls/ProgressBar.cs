using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Web.UI;
using System.Web.UI.WebControls;
using Sitecore.Web.UI.WebControls.Extensions;

namespace Sitecore.Web.UI.WebControls
{
  /// <summary>
  /// Represents a control that displays the progress of an operation.
  /// </summary>
  /// <example>
  /// <code class="aspx-cs keep-markup">
  /// <![CDATA[
  /// <script runat="server">
  ///   protected void DisplayMessage(object sender, EventArgs e)
  ///   {
  ///     this.progress.Value = this.MessageProgress;
  /// 
  ///     if (this.progress.Value >= this.progress.MaxValue)
  ///     {
  ///       this.progress.Value = 0;
  ///       Message.Text = "Done";
  ///     }
  ///     else
  ///     {
  ///       Message.Text = "Loading";
  ///     } 
  ///   }
  /// </script>
  /// 
  /// <html>
  ///   <head></head>
  ///   <body>
  ///     <form>
  /// 
  ///       <sc:ScriptManager runat="server" />
  ///       <sc:ProgressBar ID="progress" runat="server" ShowLabel="true" onupdateprogress="DisplayMessage" />
  /// 
  ///     </form>
  ///   </body>
  /// </html>
  /// ]]>
  /// </code>
  /// </example>
  [ToolboxData("<{0}:ProgressBar runat=server /></{0}:ProgressBar>")]
  [PersistChildren(false)]
  [ParseChildren(false)]
  [Designer(typeof (ComplexControlDesigner))]
  public class ProgressBar : WebControl, IPostBackEventHandler
  {
    /// <summary>
    /// MaxValue cannot be changed, so Value always lies within 0 to 100.
    /// </summary>
    private int maxValue = 100;
    private int value;

    /// <summary>
    /// Occurs when progress value is updated.
    /// </summary>
    [Category("Progress")]
    public event EventHandler<EventArgs> UpdateProgress;

    /// <summary>
    /// Initializes a new instance of the <see cref="ProgressBar"/> class.
    /// </summary>
    public ProgressBar()
      : base(HtmlTextWriterTag.Div)
    {
      // UpdateInterval is in milliseconds. The constructor's 2000 matches its DefaultValue
      // attribute.
      this.Value = 0;
      this.UpdateInterval = 2000;
    }

    /// <summary>
    /// Gets or sets a value indicating whether label on the progress bar is displayed.
    /// </summary>
    [DefaultValue(false)]
    public bool ShowLabel { get; set; }

    /// <summary>
    /// Gets or sets the progress value.
    /// </summary>
    [DefaultValue(0)]
    public int Value
    {
      get
      {
        return this.value;
      }
      set
      {
        // Clamps the value into 0 to MaxValue. For example, 150 becomes 100 and -5 becomes 0.
        this.value = value > this.MaxValue ? this.MaxValue : (value >= 0 ? value : 0);
      }
    }

    /// <summary>
    /// Gets or sets the time interval between the automatic updating
    /// of the progress values (in milliseconds).
    /// </summary>
    [DefaultValue(2000)]
    public int UpdateInterval { get; set; }

    /// <summary>
    /// Gets the maximum progress value.
    /// </summary>
    public int MaxValue
    {
      get
      {
        return this.maxValue;
      }
    }

    /// <summary>
    /// Raises the post back event.
    /// </summary>
    /// <param name="eventArgument">The event argument.</param>
    public virtual void RaisePostBackEvent(string eventArgument)
    {
      if (string.IsNullOrEmpty(eventArgument))
        return;
      // Splits on both ':' and '_', so "update:5" and "update_5" are read the same way. An
      // argument with no separator has no second part, so reading it throws.
      string[] strArray = eventArgument.Split(new char[2]
      {
        ':',
        '_'
      });
      if (strArray[0] != "update")
        return;
      // The handler runs before the check, so it can set Value for this poll.
      this.InvokeUpdateProgress(EventArgs.Empty);
      int result;
      // The number is only checked to see that it parses, and its value is never used. When the
      // value reaches MaxValue, the bar is no longer re-rendered.
      if (!int.TryParse(strArray[1], out result) || this.Value == this.MaxValue)
        return;
      System.Web.UI.ScriptManager.GetCurrent(this.Page).UpdateControl(this);
    }

    /// <summary>
    /// Adds HTML attributes and styles that need to be rendered to the specified
    /// <see cref="T:System.Web.UI.HtmlTextWriter"/>. This method is
    /// used primarily by control developers.
    /// </summary>
    /// <param name="writer">The HTML writer to write.</param>
    protected override void AddAttributesToRender(HtmlTextWriter writer)
    {
      base.AddAttributesToRender(writer);
      writer.AddAttribute(HtmlTextWriterAttribute.Name, this.UniqueID);
    }

    /// <summary>
    /// Registers startup script.
    /// </summary>
    /// <param name="e">An <see cref="T:System.EventArgs"/> object that contains the event data.</param>
    protected override void OnPreRender(EventArgs e)
    {
      base.OnPreRender(e);
      this.RegisterStarupScript();
    }

    /// <summary>
    /// Initializes the <see cref="T:System.Web.UI.ScriptManager"/> instance.
    /// </summary>
    /// <param name="e">An <see cref="T:System.EventArgs"/> object that contains the event data.</param>
    protected override void OnInit(EventArgs e)
    {
      base.OnInit(e);
      if (this.Page == null)
        return;
      this.Page.Initialize();
      System.Web.UI.ScriptManager.GetCurrent(this.Page).RegisterNetajaxScriptBlock(this);
    }

    private void RegisterStarupScript()
    {
      ScriptBuilder scriptBuilder1 = new ScriptBuilder((string) null).Selector("#{0}", new object[1]
      {
        (object) this.ClientID
      }).Method("progressbar");
      // The value is written only when it is 0 or more, and showLabel only when it is true. The
      // interval is always written.
      ScriptBuilder scriptBuilder2 = scriptBuilder1.Option("value", this.Value, (Func<int, bool>) (v => v >= 0), false).Option("showLabel", this.ShowLabel, (Func<bool, bool>) (v => v), false).Option("interval", this.UpdateInterval, (Func<int, bool>) null, false);
      // A negative interval turns off automatic polling, because start is never called.
      if (this.UpdateInterval >= 0)
        scriptBuilder2.Method("start", "progressbar");
      // Registers the progress bar client scripts and then this control's startup script on the
      // same ScriptManager.
      System.Web.UI.ScriptManager.GetCurrent(this.Page).RegisterProgressBarScripts(this).RegisterStartupScript(scriptBuilder2.ToString(), (Control) this);
    }

    private void InvokeUpdateProgress(EventArgs e)
    {
      EventHandler<EventArgs> updateProgress = this.UpdateProgress;
      if (updateProgress == null)
        return;
      updateProgress((object) this, e);
    }
  }
}

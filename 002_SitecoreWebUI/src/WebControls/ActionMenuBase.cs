/*
 * Extends the data-bound menu so each item carries a command string taken from the data and a
 * shared context model that subscribers supply on demand. When items are bound, the RequireModel
 * event is raised to fetch the model. That model is stamped on every item, with this menu set as
 * the item's owner. Items can later ask for fresh state through their RequireState event. A
 * postback does the same refresh after ensuring binding and before the base class dispatches the
 * click.
 */
namespace Sitecore.Web.UI.WebControls
{
  using Sitecore.Collections;
  using Sitecore.Shell.Framework.Commands;
  using Sitecore.Utils;
  using Sitecore.Web.UI;
  using System;
  using System.Collections;
  using System.ComponentModel;
  using System.Threading;
  using System.Web.UI;

  public abstract class ActionMenuBase<T> : MenuBase<T> where T : LinkItem, new()
  {
    #region Public events

    /// <summary>
    /// The accessors swap the delegate with a compare-and-exchange loop. If another thread changed
    /// the field between the read and the exchange, the combined delegate is rebuilt from the new
    /// value and retried, so no subscription change is lost.
    /// </summary>
    public virtual event EventHandler<RequireModelEventArgs> RequireModel
    {
      add
      {
        EventHandler<RequireModelEventArgs> handler;
        do
        {
          handler = this.requireModel;
          var updatedHandler = (EventHandler<RequireModelEventArgs>)Delegate.Combine(handler, value);
          if (Interlocked.CompareExchange(ref this.requireModel, updatedHandler, handler) != handler)
            continue;
          break;
        }
        while (true);
      }
      remove
      {
        EventHandler<RequireModelEventArgs> handler;
        do
        {
          handler = requireModel;
          var updatedHandler = (EventHandler<RequireModelEventArgs>)Delegate.Remove(handler, value);
          if (Interlocked.CompareExchange(ref requireModel, updatedHandler, handler) != handler)
            continue;
          break;
        }
        while (true);
      }
    }

    #endregion Public events

    #region Public properties

    [Category("Binding")]
    [DefaultValue("Action")]
    [Themeable(false)]
    public string ActionField
    {
      get;
      set;
    }

    [Category("Binding")]
    [DefaultValue("OpenAsPopup")]
    [Themeable(false)]
    public string OpenAsPopupField
    {
      get;
      set;
    }

    #endregion Public properties

    #region Public methods

    public override void RaisePostBackEvent(string eventArgument)
    {
      // Binding must exist before models are refreshed, because the refresh walks the bound items.
      // The click is dispatched last so its handlers see the current models.
      this.EnsureDataBound();

      this.OnRequiredState(this, EventArgs.Empty);

      base.RaisePostBackEvent(eventArgument);
    }

    #endregion Public methods

    #region Protected methods

    protected ActionMenuBase()
    {
      this.ActionField = "Action";
    }

    protected override object BindDataModel(IEnumerable data)
    {
      // The base binding runs first so the item list is complete. The model is then requested once
      // and that single object is shared by all items.
      var value = base.BindDataModel(data);
      var context = this.GetContextModel();
      foreach (var item in this)
      {
        item.Model = context;
        item.Owner = this;
      }

      return value;
    }

    protected override T BindMenuCommand(object dataObject)
    {
      var item = base.BindMenuCommand(dataObject);
      item.Popup = false;
      // The command comes from the data field named by ActionField, "Action" by default.
      // Subscribing to RequireState lets any single item trigger a refresh of every item's model.
      item.Command = this.GetValue(this.ActionField, dataObject);
      item.RequireState += this.OnRequiredState;
      return item;
    }

    protected object GetContextModel()
    {
      var eventArgs = new RequireModelEventArgs();
      this.InvokeRequireModel(eventArgs);
      return eventArgs.Model;
    }

    protected void OnRequiredState(object sender, EventArgs e)
    {
      // RequireModel is raised once per item, so each item receives whatever its own call returns
      // rather than one shared object.
      foreach (var item in this)
      {
        item.Model = this.GetContextModel();
      }
    }

    #endregion Protected methods

    #region Private methods

    private EventHandler<RequireModelEventArgs> requireModel;

    private void InvokeRequireModel(RequireModelEventArgs e)
    {
      // The field is copied to a local before the null check, so a concurrent unsubscribe cannot
      // clear it between the check and the call.
      var handler = this.requireModel;
      if (handler != null)
      {
        handler(this, e);
      }
    }

    #endregion Private methods
  }
}

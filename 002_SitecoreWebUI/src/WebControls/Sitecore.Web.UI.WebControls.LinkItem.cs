/*
 * Menu item that, when clicked, either navigates to a Url or runs an Action. Assigning a Command
 * string decides which: a type name that resolves becomes an Action instance, a message becomes a
 * MessageBasedAction, and any other parsable URI becomes the Url. Setting an Action subscribes
 * Execute to the inherited Click event, and Execute passes the action a fresh ActionContext built
 * from Owner and Model. Reading State first raises RequireState and then lets the action's
 * QueryState overwrite the stored state.
 */
#pragma warning disable 1591, 612

namespace Sitecore.Web.UI.WebControls
{
  using System;
  using System.ComponentModel;
  using System.Web.UI;
  using Newtonsoft.Json;
  using Sitecore.Diagnostics;

  public class LinkItem : MenuItem
  {
    // Fields
    private Action action;

    // Events
    public event EventHandler<EventArgs> RequireState;

    [DefaultValue(false), Themeable(false), JsonProperty("popup", DefaultValueHandling = DefaultValueHandling.Ignore)]
    public bool Popup { get; set; }

    [JsonProperty("state"), DefaultValue(ElementState.Enabled), Themeable(false)]
    public ElementState State
    {
      // Runs on every read, including JSON serialization, so handlers and the action can adjust
      // the value just before it is returned.
      get
      {
        this.InvokeRequireState(EventArgs.Empty);
        return this.ElementState;
      }

      set
      {
        this.ElementState = value;
      }
    }

    [Themeable(false), JsonProperty("url", DefaultValueHandling = DefaultValueHandling.Ignore), DefaultValue(null)]
    public string Url { get; set; }

    [JsonIgnore]
    public string Command
    {
      set
      {
        // A null or empty command leaves Url and Action untouched.
        if (!string.IsNullOrEmpty(value))
        {
          // Url is cleared first. A value that is not a type, a message or a URI therefore leaves
          // the item with no Url. A type that resolves but yields no instance ends the same way.
          this.Url = string.Empty;

          var actionType = MessageBasedAction.IsMessage(value) ? null : Type.GetType(value, false);
          if (actionType != null)
          {
            var newObject = Utils.ReflectionUtil.CreateObject<Action>(actionType, false);
            if (newObject != null)
            {
              this.Action = newObject;
              return;
            }
          }
          else
          {
            if (MessageBasedAction.IsMessage(value))
            {
              this.Action = new MessageBasedAction(value);
            }

            Uri url;
            if (!MessageBasedAction.IsMessage(value) && Uri.TryCreate(value, UriKind.RelativeOrAbsolute, out url))
            {
              this.Url = value;
            }
          }
        }        
      }
    }

    [JsonIgnore]
    protected internal object Model { get; set; }

    [JsonIgnore]
    protected internal System.Web.UI.Control Owner { get; set; }

    // Methods
    public override bool HasHandlers()
    {
      return base.HasHandlers() || (this.action != null);
    }

    protected void Execute(object sender, EventArgs eventArgs)
    {
      if (this.action != null)
      {
        this.action.Execute(this.GetContext());
      }
    }

    protected ActionContext GetContext()
    {
      return new ActionContext { Owner = this.Owner, Model = this.Model };
    }

    protected void InvokeRequireState(EventArgs e)
    {
      var requireState = this.RequireState;
      if (requireState != null)
      {
        requireState(this, e);
      }

      // An action's QueryState decides the final state; without an action the state stays as set.
      if (this.Action != null)
      {
        // State's setter only writes ElementState, so this assignment does not re-enter the
        // getter.
        this.State = this.Action.QueryState(this.GetContext());
      }
    }

    // Properties
    private Action Action
    {
      get
      {
        return action;
      }

      set
      {
        Assert.ArgumentNotNull(value, "value");
        // Removing before adding keeps Execute subscribed only once, even when Action is assigned
        // repeatedly.
        this.Click -= this.Execute;
        this.Click += this.Execute;
        action = value;
      }
    }
  }
}

/*
 * Action that wraps a Sheer message string and runs it through the command registered for that
 * message name. IsMessage tells whether a string both parses as a message and has a registered
 * command. Without an AjaxScriptManager, the command executes directly with the current context
 * item and the message arguments. With one, a startup script posts the raw message string back
 * through the page form instead. QueryState asks the command for its state and maps it onto an
 * element state.
 */
namespace Sitecore.Web.UI.WebControls
{
  using Sitecore.Diagnostics;
  using Sitecore.Shell.Framework.Commands;
  using Sitecore.StringExtensions;
  using Sitecore.Web.UI.Sheer;
  using System.Collections;
  using System.Web.UI;

  internal class MessageBasedAction : Action
  {
    #region Public properties

    public Sheer.Message Message { get; set; }

    protected string Name { get; private set; }

    #endregion Public properties

    public MessageBasedAction(string message)
    {
      Assert.ArgumentNotNull(message, "message");
      // Message stays null when the string does not parse as a message. Name keeps the raw string
      // for the client-side request.
      this.Message = GetMessage(message);
      this.Name = message;
    }

    #region Public methods

    public static bool IsMessage(string name)
    {
      var message = GetMessage(name);
      return (message != null) && (GetCommand(message) != null);
    }
    #endregion Public methods

    #region Public methods

    public override void Execute(ActionContext context)
    {
      if (AjaxScriptManager.Current == null)
      {
        Command command = GetCommand(this.Message);
        if (command != null)
        {
          CommandContext commandContext = this.GetContext(this.Message);
          // The action context is passed to the command as CustomData.
          commandContext.CustomData = context;
          command.Execute(commandContext);
          return;
        }
      }
      else
      {
        // FormatWith inserts the form's client ID and the raw message name into the postRequest
        // call.
        ScriptManager.GetCurrent(context.Owner.Page).RegisterStartupScript("postRequest('#{0}', '{1}')".FormatWith(context.Owner.Page.Form.ClientID, this.Name), null);
      }
    }

    public override ElementState QueryState(ActionContext context)
    {
      Command command = GetCommand(this.Message);
      if (command != null)
      {
        CommandContext commandContext = GetContext(this.Message);
        commandContext.CustomData = context;
        var state = command.QueryState(commandContext);
        // Enabled, Down, Hidden and Disabled map to Enabled, Selected, Hidden and Disabled
        // respectively.
        return (ElementState)stateTable[state];
      }
      // Without a registered command, the base action decides the state.
      return base.QueryState(context);
    }

    #endregion Public methods

    #region Private methods

    private static Command GetCommand(Sheer.Message message)
    {
      Assert.ArgumentNotNull(message, "message");
      if (message != null)
      {
        return CommandManager.GetCommand(message.Name);
      }
      return null;
    }

    private static Sheer.Message GetMessage(string name)
    {
      if (!string.IsNullOrEmpty(name) && Sheer.Message.IsMessage(name))
      {
        return Sheer.Message.Parse(null, name);
      }
      return null;
    }

    #endregion Private methods

    #region Protected methods

    private static readonly Hashtable stateTable;

    static MessageBasedAction()
    {
      stateTable = new Hashtable
      {
        { CommandState.Enabled, ElementState.Enabled },
        { CommandState.Down, ElementState.Selected },
        { CommandState.Hidden, ElementState.Hidden },
        { CommandState.Disabled, ElementState.Disabled }
      };
    }

    private CommandContext GetContext(Sheer.Message message)
    {
      Assert.ArgumentNotNull(message, "message");
      // Commands run against the current context item, with the message arguments added as
      // parameters when present.
      CommandContext context = new CommandContext(Context.Item);
      if (message.Arguments != null)
      {
        context.Parameters.Add(message.Arguments);
      }
      return context;
    }
    #endregion Protected methods
  }
}

/*
 * Shows user messages by wrapping text in a Telerik Message and passing it to the ScriptManager's
 * Message call. Info and Warning set the message type and make it sticky unless told otherwise.
 */
using System;
using System.Web.UI;
using Sitecore.Diagnostics;
using Telerik.Web.UI;

namespace Sitecore.Web.UI.WebControls.Extensions
{
  public static class MessageExtensions
  {
    public static void Error(this ScriptManager scriptManager, string text)
    {
      Assert.ArgumentNotNull(scriptManager, "scriptManager");

      // Type and Sticky are left at the Message defaults here.
      scriptManager.Message(new Message(text));
    }

    public static void Info(this ScriptManager scriptManager, string text, bool sticky = true)
    {
      Assert.ArgumentNotNull(scriptManager, "scriptManager");

      scriptManager.Message(new Message(text) { Type = MessageType.Info, Sticky = sticky });
    }

    public static void Warning(this ScriptManager scriptManager, string text, bool sticky = true)
    {
      Assert.ArgumentNotNull(scriptManager, "scriptManager");

      scriptManager.Message(new Message(text) { Type = MessageType.Warning, Sticky = sticky });
    }
  }
}

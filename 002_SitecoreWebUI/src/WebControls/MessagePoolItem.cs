/*
 * Pairs a message with the control it came from; ClientMessageManager uses the control to choose
 * which element receives the message.
 */
namespace Sitecore.Web.UI.WebControls
{
  using System.Web.UI;

  public class MessagePoolItem
  {
    public MessagePoolItem(Message message, Control control)
    {
      this.Message = message;
      this.Control = control;
    }

    public Message Message { get; set; }
    public Control Control { get; set; }
  }
}

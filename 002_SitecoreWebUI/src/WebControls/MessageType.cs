/*
 * Byte-backed message kinds; Error is zero, followed by Warning and Info.
 */
namespace Sitecore.Web.UI.WebControls
{
  using Sitecore;

  public enum MessageType : byte
  {
    Error, 
    Warning,
    Info,
  }
}

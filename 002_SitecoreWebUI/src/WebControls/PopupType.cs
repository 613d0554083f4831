/*
 * Three popup kinds: modal dialog, modeless dialog, or smart panel; ModalDialog is zero.
 */
namespace Sitecore.Web.UI.WebControls
{
  using Sitecore;
  using Sitecore.Shell.Framework.Commands;

  public enum PopupType
  {
    ModalDialog,
    ModelessDialog,
    SmartPanel,
  }
}

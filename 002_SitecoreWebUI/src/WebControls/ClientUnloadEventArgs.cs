/*
 * Carries the handlers' answer to a client beforeunload check: whether there are changes and the
 * message to show.
 */
namespace Sitecore.Web.UI.WebControls
{
  using System;

  public class ClientUnloadEventArgs : EventArgs
  {
    public bool HasChanges { get; set; }
    public string StopUnloadingMessage { get; set; }
  }
}

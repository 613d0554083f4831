/*
 * Four answers a dialog can return, each stored as one byte.
 */
namespace Sitecore.Web.UI
{
  public enum DialogResult: byte
  {
    None,
    Yes,
    No,
    Cancel
  }
}

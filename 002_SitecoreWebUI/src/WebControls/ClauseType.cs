/*
 * Byte-backed choice of joining clauses with And or Or; And is the zero default.
 */
namespace Sitecore.Web.UI.WebControls
{
  using Sitecore;

  public enum ClauseType : byte
  {
    And,
    Or,
  }
}

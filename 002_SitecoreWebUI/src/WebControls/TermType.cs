/*
 * Byte-backed kinds of term: predicate, argument, or clause.
 */
namespace Sitecore.Web.UI.WebControls
{
  using Sitecore;

  public enum TermType : byte
  {
    Predicate,
    Argument,
    Clause,
  }
}

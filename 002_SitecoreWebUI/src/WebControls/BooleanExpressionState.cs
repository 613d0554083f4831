/*
 * Internal states that name the parts of a boolean expression: expressions, operators, and the
 * starts and ends of blocks.
 */
namespace Sitecore.Web.UI.WebControls
{
  internal enum BooleanExpressionState
  {
    None, 
    Expression, 
    Operator,
    StartBlock, 
    CloseBlock,
  }
}

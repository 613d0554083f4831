/*
 * Builds the text of a boolean expression from chained calls that track where parentheses and
 * operators go. And and Or only record an operator, and Start or Expression writes it in front of
 * the next operand. Two operands with no operator between them are joined with the and text. Start
 * saves its position on a stack so that Close can take back a block that got no content.
 */
namespace Sitecore.Web.UI.WebControls
{
  using System.Collections.Generic;
  using System.Text;

  /// <summary>
  /// Writes a boolean expression from blocks, expressions and operators, for example
  /// "(a and (b or c))". An operator is written only between two operands, and an empty block is
  /// left out.
  /// </summary>
  public class BooleanExpressionBuilder
  {
    private readonly string and;
    private readonly string or;
    private readonly StringBuilder expression = new StringBuilder();
    /// <summary>
    /// Each entry holds the text length, state and pending operator from just before Start wrote
    /// its operator and '('. A Close without a matching Start throws, because the stack is empty.
    /// </summary>
    private readonly Stack<System.Tuple<int, BooleanExpressionState, string>> blocks = new Stack<System.Tuple<int, BooleanExpressionState, string>>();
    private BooleanExpressionState state = BooleanExpressionState.None;
    private string pendingOperator;

    public BooleanExpressionBuilder(string and, string or)
    {
      this.and = and;
      this.or = or;
    }

    public BooleanExpressionBuilder Start()
    {
      // This is saved before the pending operator is written, so taking back an empty block also
      // removes that operator and keeps it pending: Expression("a"), And(), Start(), Close()
      // leaves "a" with "and" still pending.
      this.blocks.Push(System.Tuple.Create(this.expression.Length, this.state, this.pendingOperator));
      this.WritePendingOperator();
      this.expression.Append('(');
      this.state = BooleanExpressionState.StartBlock;
      return this;
    }

    public BooleanExpressionBuilder Close()
    {
      var block = this.blocks.Pop();
      if (this.state == BooleanExpressionState.StartBlock)
      {
        // An empty block is taken back with the operator before it.
        this.expression.Length = block.Item1;
        this.state = block.Item2;
        this.pendingOperator = block.Item3;
        return this;
      }

      // An operator still pending when the block ends is dropped, so "(a" followed by And() and
      // Close() gives "(a)".
      this.pendingOperator = null;
      this.expression.Append(')');
      this.state = BooleanExpressionState.CloseBlock;
      return this;
    }

    public BooleanExpressionBuilder Expression(string text)
    {
      if (!string.IsNullOrEmpty(text))
      {
        this.WritePendingOperator();
        this.expression.Append(text);
        this.state = BooleanExpressionState.Expression;
      }

      return this;
    }

    public BooleanExpressionBuilder And()
    {
      return this.Operator(this.and);
    }

    public BooleanExpressionBuilder Or()
    {
      return this.Operator(this.or);
    }

    public override string ToString()
    {
      return this.expression.ToString();
    }

    private BooleanExpressionBuilder Operator(string text)
    {
      // An operator is ignored at the start, right after '(', or right after another operator, so
      // in a run of operators the first one wins.
      if (this.state == BooleanExpressionState.Expression || this.state == BooleanExpressionState.CloseBlock)
      {
        this.pendingOperator = text;
        this.state = BooleanExpressionState.Operator;
      }

      return this;
    }

    private void WritePendingOperator()
    {
      if (this.state == BooleanExpressionState.Operator)
      {
        this.expression.Append(' ').Append(this.pendingOperator).Append(' ');
      }
      else if (this.state == BooleanExpressionState.Expression || this.state == BooleanExpressionState.CloseBlock)
      {
        this.expression.Append(' ').Append(this.and).Append(' ');
      }

      this.pendingOperator = null;
    }
  }
}

/*
 * Bit flags for script builder states, where two combined values each name an either-or pair of
 * states; None takes bit 2 rather than zero.
 */
namespace Sitecore.Web.UI
{
    using System;

  [Flags]
  public enum ScriptBuilderStates : byte
  {
    None = 2,
    Selector = 4,
    Method = 8,
    Option = 16,
    Argument = 32,
    Array = 64,
    MethodOrArgument = Method | Argument,
    MethodOrOption = Method | Option
  }
}

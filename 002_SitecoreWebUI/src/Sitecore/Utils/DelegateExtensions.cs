using System;

namespace Sitecore.Utils
{
  public static class DelegateExtensions
  {
    /// <summary>
    /// True when no handler is attached.
    /// </summary>
    public static bool IsEmpty(this Delegate handler)
    {
      return handler == null || handler.GetInvocationList().Length == 0;
    }
  }
}

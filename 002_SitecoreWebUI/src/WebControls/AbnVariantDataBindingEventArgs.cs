using System;
using Sitecore.Diagnostics;

namespace Sitecore.Web.UI.WebControls
{
  /// <summary>
  /// Represents the event args after the variable data was bound
  /// </summary>
  public class AbnVariantDataBindingEventArgs : EventArgs
  {
    /// <summary>
    /// The variant is required; handlers can rely on Variant not being null.
    /// </summary>
    public AbnVariantDataBindingEventArgs(ABNVariant variant)
    {
      Assert.ArgumentNotNull(variant, "variant");
      Variant = variant;
    }

    public ABNVariant Variant { get; private set; }
  }
}

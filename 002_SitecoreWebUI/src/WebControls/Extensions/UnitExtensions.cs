/*
 * Decides whether a Unit sets an actual size limit.
 */
using System.Web.UI.WebControls;
using Sitecore.Diagnostics;

namespace Sitecore.Web.UI.WebControls.Extensions
{
  internal static class UnitExtensions
  {
    public static bool IsLimited(this Unit unit)
    {
      Assert.ArgumentNotNull(unit, "unit");
      // Empty and exactly 100% give false; 50% or 200px give true.
      return (!unit.IsEmpty && (unit.Type != UnitType.Percentage)) || (!unit.IsEmpty && (unit.Value != 100.0) && (unit.Type == UnitType.Percentage));
    }
  }
}

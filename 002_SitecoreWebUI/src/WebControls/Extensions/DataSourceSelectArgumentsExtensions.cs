/*
 * Turns paging and sorting arguments into values that are ready to use. A negative start row
 * becomes 0. A maximum below 1 becomes int.MaxValue, meaning no limit. The sort column and
 * direction are parameters 0 and 1 of SortExpression, read through StringUtil.GetParameterValue.
 */
using System.Web.UI;
using Sitecore.Diagnostics;
using Sitecore.Utils;

namespace Sitecore.Web.UI.WebControls.Extensions
{
  internal static class DataSourceSelectArgumentsExtensions
  {
    public static int GetSafeStartRowIndex(this DataSourceSelectArguments arguments)
    {

      Assert.ArgumentNotNull(arguments, "arguments");

      return arguments.StartRowIndex >= 0 ? arguments.StartRowIndex : 0;
    }

    public static int GetSafeMaximumRows(this DataSourceSelectArguments arguments)
    {

      Assert.ArgumentNotNull(arguments, "arguments");

      return arguments.MaximumRows >= 1 ? arguments.MaximumRows : int.MaxValue;
    }

    public static string GetSafeSortColumnName(this DataSourceSelectArguments arguments)
    {
      Assert.ArgumentNotNull(arguments, "arguments");

      return Sitecore.Utils.StringUtil.GetParameterValue(arguments.SortExpression, 0);
    }

    public static bool GetIsAscSortDirection(this DataSourceSelectArguments arguments)
    {

      Assert.ArgumentNotNull(arguments, "arguments");

      // true is passed to MainUtil.GetBool as the fallback value for the direction parameter.
      return MainUtil.GetBool(Sitecore.Utils.StringUtil.GetParameterValue(arguments.SortExpression, 1), true);
    }
  }
}

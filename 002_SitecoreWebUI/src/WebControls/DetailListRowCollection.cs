/*
 * An ordered, index-addressable list of detail-list rows with no behavior of its own.
 */
using System.Collections.ObjectModel;

namespace Sitecore.Web.UI.WebControls
{
  public class DetailListRowCollection : Collection<DetailListRow>
  {

  }
}

/*
 * Wraps one A/B test variant as a naming container that holds its test value item, the item to
 * display, its index and its owning ABNTest, and exposes that display item as DataItem to binding
 * expressions.
 */
using System.Web.UI;
using Sitecore.Data.Items;

namespace Sitecore.Web.UI.WebControls
{
  /// <summary>
  /// Represents a variant in ab-test declaration
  /// </summary>
  public class ABNVariant : Control, IDataItemContainer, INamingContainer
  {
    public ABNVariant(Item variableItem, int dataItemIndex, ABNTest owner)
    {
      Variable = (Analytics.Data.Items.PageLevelTestValueItem)variableItem;
      // When the cast gives a test value, the displayed item is the target of its data source;
      // otherwise the passed item is shown as is.
      Item = Variable != null ? Variable.Datasource.TargetItem : variableItem;
      DataItemIndex = dataItemIndex;
      Owner = owner;

      DisplayIndex = dataItemIndex;
    }

    public object DataItem 
    {
      get 
      {
        return this.Item;
      }
    }

    public int DataItemIndex { get; private set; }

    public int DisplayIndex { get; private set; }

    public Item Item { get; private set; }

    public Analytics.Data.Items.PageLevelTestValueItem Variable { get; private set; }

    public ABNTest Owner { get; private set; }
  }
}

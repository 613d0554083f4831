/*
 * Supplies item validators when the model is a Sitecore item or a custom item that wraps one,
 * wrapping each validator in ItemBaseValidator. Any other model, or a null model, yields an empty
 * collection, and controlToValidate is not used.
 */
namespace Sitecore.Web.UI.Validation
{
    using Sitecore.Data.Items;
    using Sitecore.Data.Validators;
    using Sitecore.Resources.Media;
    using Sitecore.Utils;

    public class ItemValidationEngine : IValidationEngine
  {
    public ValidatorCollection GetValidators<TModel>(TModel model, string property, string controlToValidate) where TModel : class
    {
        var validators = new ValidatorCollection();

      if (model != null)
      {
        var item = this.ConvertToItem(model);
        if (item != null)
        {
          // Square brackets are trimmed from both ends of the property name, so "[Title]" looks up
          // the field "Title"; a null property throws.
          item.GetValidators(property.Trim('[', ']')).ForEach(v => validators.Add(new ItemBaseValidator(v)));
        }
      }

      return validators;
    }

    private Item ConvertToItem<TModel>(TModel model)
    {
      if (model is Item)
      {
        return model as Item;
      }

      // A custom item is unwrapped to the item it holds.
      if (model is CustomItemBase)
      {
        return (model as CustomItemBase).InnerItem;
      }

      return null;
    }
  }
}

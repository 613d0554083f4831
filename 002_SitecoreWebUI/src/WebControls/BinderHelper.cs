namespace Sitecore.Web.UI.WebControls
{
  using System.Collections;
  using System.Web.UI;
  using Sitecore.Data.Items;

  internal static class BinderHelper
  {
    /// <summary>
    /// The value of a data item's field: an item's field (or its ID, Name and DisplayName), a
    /// dictionary's entry, or a property path such as "Address.City"; null where there is none.
    /// </summary>
    public static object GetValue(object dataItem, string field)
    {
      if (dataItem == null || string.IsNullOrEmpty(field))
      {
        return null;
      }

      var item = dataItem as Item;
      if (item != null)
      {
        switch (field)
        {
          case "ID":
            return item.ID;
          case "Name":
            return item.Name;
          case "DisplayName":
            return item.DisplayName;
          default:
            return item[field];
        }
      }

      var dictionary = dataItem as IDictionary;
      if (dictionary != null)
      {
        return dictionary.Contains(field) ? dictionary[field] : null;
      }

      try
      {
        return DataBinder.Eval(dataItem, field);
      }
      catch (System.Web.HttpException)
      {
        return null;
      }
    }
  }
}

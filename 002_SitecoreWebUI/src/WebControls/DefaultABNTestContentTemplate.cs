/*
 * Default variant content: adds an empty literal that, during data binding, becomes a link to the
 * preview of the variant's item, built from its ID, database and language.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using Sitecore.Data.Items;
using Sitecore.StringExtensions;

namespace Sitecore.Web.UI.WebControls 
{
  public class DefaultABNTestContentTemplate : ITemplate
  {

    public void InstantiateIn(Control container)
    {
      var literal = new LiteralControl();
      container.Controls.Add(literal);
      literal.DataBinding += OnDataBinding;
    }

    private void OnDataBinding(object sender, EventArgs e) 
    {
      var control = (LiteralControl)sender;

      // The literal's parent must be an ABNVariant; if its Item is null, the literal stays empty.
      var item = ((ABNVariant)control.Parent).Item;
      if (item != null) 
      {
        control.Text = "<a class='abn-frame' href='/default.aspx?sc_itemid={0}&sc_mode=preview&sc_database={1}&sc_lang={2}'></a>".FormatWith(item.ID, item.Database.Name, item.Language.Name);
      }
    }
  }
}

/*
 * Renders one field's value control inside a FieldEditor. On instantiation it reads the bound
 * model from the editor and picks a control: a custom editor from Field.FieldType, else one
 * registered for the item field's type. It loads the model's value through the model binder,
 * filters or encodes markup in read-only values, and copies the item field's Source. It then adds
 * the control under an ID derived from the field name and records that ID on the Field for labels.
 */
#region

using System;
using System.Web.UI;
using Sitecore.ComponentModel;
using Sitecore.Data.Fields;
using Sitecore.Data.Items;
using Sitecore.Diagnostics;
using Sitecore.Reflection;
using Sitecore.Utils;
using Sitecore.Web.UI.WebControls.Specialized;
using Microsoft.Security.Application;
using System.Linq;

#endregion

namespace Sitecore.Web.UI.WebControls
{
  public class FieldReadTemplate : ITemplate
  {
    public FieldReadTemplate(Field field)
    {
      Assert.ArgumentNotNull(field, "field");
      Assert.ArgumentNotNullOrEmpty(field.Name, "field.Name");

      this.Field = field;
    }

    public Field Field { get; private set; }

    protected IFieldControl ValueControl { get; private set; }

    protected FieldEditor View { get; private set; }

    public void InstantiateIn(Control container)
    {
      Assert.ArgumentNotNull(container, "container");

      // The cast throws unless the binding container is a FieldEditor or null; a null View leaves
      // the type empty, so FieldManager falls back to a text box.
      this.View = (FieldEditor)container.BindingContainer;
      var type = this.View != null ? this.GetFieldType(this.GetItem(this.View.DataItem)) : string.Empty;
      // A custom editor wins; only when Field.FieldType yields none is the resolved type looked
      // up, with the text-box default.
      this.ValueControl = this.GetCustomEditor() ?? FieldManager.GetEditControl(type, true);

      var value = string.Empty;
      if (this.View != null && this.View.DataItem != null)
      {
        var model = this.View.DataItem;
        // A null result from the binder becomes an empty string.
        value = (Binder.Current.GetModelBinderFactory().GetBinder(model.GetType()).GetValue(model, this.Field.Name) ?? "").ToString();
      }     
      
      // The test ignores case, e.g. '<SCRIPT>' lowercases to '<script'.
      var containsScript = value.ToLower().Contains("<script") || value.ToLower().Contains("</script>");
      // Read-only markup without script tags goes through Sanitizer.GetSafeHtmlFragment; editable
      // values are left unchanged.
      if (this.Field.ReadOnly && !containsScript && value.IndexOf('<') >= 0)
      {
        value = Sanitizer.GetSafeHtmlFragment(value);
      }

      // Read-only values containing script tags are HTML-encoded whole instead, so they display as
      // text.
      if (this.Field.ReadOnly && containsScript)
      {
        
        this.ValueControl.SetValue(Encoder.HtmlEncode(value));
      }
      else if (this.Field.FieldType != null)
      {
        // Field types compare case-insensitively; memo and multi-line text values pass through
        // StringUtil.FixNewline first.
        switch (this.Field.FieldType.ToLower())
        {
          case "memo":
          case "multi-line text":
            this.ValueControl.SetValue(StringUtil.FixNewline(value));
            break;
          default:
            this.ValueControl.SetValue(value);
            break;
        }
      }
      else
      {
        this.ValueControl.SetValue(value);
      }

      if (this.View != null)
      {
        // Source is copied only when the bound model resolves to an item that has a field with
        // this name.
        Sitecore.Data.Fields.Field fieldSource = GetField(this.GetItem(this.View.DataItem));
        if (fieldSource != null)
        {
          this.ValueControl.Source = fieldSource.Source;
        }
      }

      var control = this.ValueControl.GetControl(this.Field.ReadOnly, this.Field.Enabled, this.Field.Visible);
      // Spaces become underscores, e.g. 'Short Description' gives ID 'Short_Description'.
      control.ID = this.Field.Name.Replace(" ", "_");
      this.Field.AssociatedControlId = control.ID;
      container.Controls.Add(control);
    }

    protected Sitecore.Data.Fields.Field GetField(Item item)
    {
      if (item == null)
        return null;
      return item.Fields[this.Field.Name];
    }

    /// <summary>
    /// Resolution order: the item field's Type, then the TypeName of the first
    /// FieldControlAttribute the item's class declares for this field name, then the field name
    /// itself.
    /// </summary>
    protected string GetFieldType(Item item)
    {
      var field = this.GetField(item);

      if (field != null)
        return field.Type;

      FieldControlAttribute attribute = null;
      if (item != null)
      {
        attribute = item.GetType().GetAttributes<FieldControlAttribute>(this.Field.Name).FirstOrDefault();
      }

      if (attribute == null)
        return this.Field.Name;

      return attribute.TypeName;
    }

    /// <summary>
    /// Custom item wrappers are unwrapped to their InnerItem; any other non-Item model yields null.
    /// </summary>
    protected Item GetItem(object model)
    {
      var customItem = model as CustomItemBase;
      return customItem != null ? customItem.InnerItem : model as Item;
    }

    #region Private Methods

    /// <summary>
    /// A registered control for Field.FieldType is tried without the text-box default; failing
    /// that, the type name is instantiated by reflection and cast to IFieldControl.
    /// </summary>
    private IFieldControl GetCustomEditor()
    {
      if (!string.IsNullOrEmpty(this.Field.FieldType))
      {
        return FieldManager.GetEditControl(this.Field.FieldType, false) ?? (IFieldControl)Sitecore.Reflection.ReflectionUtil.CreateObject(this.Field.FieldType);
      }

      return null;
    }

    #endregion
  }
}

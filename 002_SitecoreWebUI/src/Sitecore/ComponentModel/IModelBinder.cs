/*
 * Contract for copying a dictionary of values onto a model and reading one property back.
 */
namespace Sitecore.ComponentModel
{
    using System.Collections;

    public interface IModelBinder
  {
    void BindToModel(object model, IDictionary values);

    object GetValue(object model, string property);

  }
}

/*
 * Contract for choosing the model binder to use for a given type.
 */
namespace Sitecore.ComponentModel
{
    using System;

    public interface IModelBinderFactory
  {
    IModelBinder GetBinder(Type type);
  }
}

/*
 * Builds the MVC validators for one property of a model. The model goes into view data, together
 * with the posted form value for the control when the request has one. The property's metadata is
 * then looked up, and the registered validator providers are asked for validators.
 */
namespace Sitecore.Web.UI.Validation
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Web;
    using System.Web.Mvc;
    using Sitecore.Web;

    internal class ModelValidatorManager
  {
    public static IEnumerable<ModelValidator> GetValidators(object model, string property, string controlToValidate)
    {
      var viewData = new ViewDataDictionary(model) { ModelMetadata = ModelMetadataProviders.Current.GetMetadataForType(() => model, model.GetType()) };
      // The posted value is added only when the request has a parameter named after the control.
      if (!string.IsNullOrEmpty(controlToValidate) && HttpContext.Current != null && HttpContext.Current.Request.Params.AllKeys.Contains(controlToValidate))
      {
        viewData.Add(property, WebUtil.GetFormValue(controlToValidate));
      }

      var metadata = ModelMetadataBuilder.GetMetadata(property, viewData);
      if (metadata != null)
      {
        // IsRequired is cleared before the providers read the metadata, so they see the property
        // as not required.
        metadata.IsRequired = false;

        return ModelValidatorProviders.Providers.GetValidators(
          metadata,
          new ControllerContext());
      }
      return Enumerable.Empty<ModelValidator>();
    }
  }
}

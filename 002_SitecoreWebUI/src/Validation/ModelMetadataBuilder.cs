namespace Sitecore.Web.UI.Validation
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Web;
    using Sitecore.Diagnostics;
    using System.Web.Mvc;

    public static class ModelMetadataBuilder
  {
    /// <summary>
    /// Resolves property metadata, preferring a value posted into viewData over the cached metadata
    /// built from the model.
    /// </summary>
    [SuppressMessage("Sitecore.Guidelines", "EmptyCatchBlockRule:EmptyCatchBlockRuleId", Justification = "GUIDELINES: Avoid empty catch blocks")]
    public static ModelMetadata GetMetadata(string property, ViewDataDictionary viewData)
    {
      Assert.ArgumentNotNullOrEmpty(property, "property");
      Assert.ArgumentNotNull(viewData, "viewData");
      Assert.ArgumentNotNull(viewData.Model, "viewData.ModelSet");

      // The key is present only when ModelValidatorManager copied a posted form value into the
      // view data.
      if (viewData.ContainsKey(property))
      {
        try
        {
          var provider = ModelMetadataProviders.Current;
          // A missing posted value is passed as an empty string, which the validators treat as no
          // value; a null model would fail the validation context that every validator builds.
          Func<object> valueAccessor = () => viewData[property] ?? string.Empty;
          return provider.GetMetadataForProperty(valueAccessor, viewData.Model.GetType(), property);
        }
        catch
        {
        }
      }

      return GetCachedModelMetadata(
        viewData.Model,
        property,
        () => ModelMetadata.FromStringExpression(property, viewData));
    }

    private static ModelMetadata GetCachedModelMetadata(object model, string property, Func<ModelMetadata> defaultValue)
    {
      // The key is "metadata-{model type}-{instance}-{property}", e.g. "metadata-My.Model-42-Title":
      // the metadata holds the model's value, so it is kept per instance, for the request only.
      var key = string.Join("-", new[] { "metadata", model.GetType().ToString(), System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(model).ToString(), property });

      if (HttpContext.Current != null)
      {
        // If the factory throws, nothing is stored and the cast below returns null for this
        // request.
        if (HttpContext.Current.Items[key] == null)
        {
          try
          {
            HttpContext.Current.Items[key] = defaultValue();
          }
          catch
          {
          }
        }

        return (ModelMetadata)HttpContext.Current.Items[key];
      }

      // With no HTTP context the metadata is built fresh on every call and is never cached.
      return defaultValue();
    }
  }
}

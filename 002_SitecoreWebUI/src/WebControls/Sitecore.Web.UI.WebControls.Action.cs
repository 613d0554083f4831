/*
 * Abstract base for actions: subclasses must implement Execute, and QueryState reports Enabled for
 * any non-null context unless overridden.
 */
using System;
using Sitecore.Diagnostics;

namespace Sitecore.Web.UI.WebControls
{
  public abstract class Action
  {
    // Methods
    public abstract void Execute(ActionContext context);
    public virtual ElementState QueryState(ActionContext context)
    {
      Assert.ArgumentNotNull(context, "context");
      return ElementState.Enabled;
    }
  }
} 

/*
 * Event data carrying a model object; GetModel casts the stored object to the requested type, so
 * asking for a type it does not have throws.
 */
namespace Sitecore.Web.UI.WebControls
{
  using System;

  public class RequireModelEventArgs : EventArgs
  {
    public object Model { get; set; }

    public void SetModel<T>(T model)
    {
      this.Model = model;
    }

    public T GetModel<T>()
    {
      return (T)this.Model;
    }
  }
}

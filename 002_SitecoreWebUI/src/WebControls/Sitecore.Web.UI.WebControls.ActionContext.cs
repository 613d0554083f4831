namespace Sitecore.Web.UI.WebControls
{
  using System;
  using System.Web.UI;

  /// <summary>
  /// Only Model is serialized; Owner is marked NonSerialized and is null after deserialization.
  /// </summary>
  [Serializable]
  public class ActionContext
  {
    /// <summary>
    /// Gets or sets model
    /// </summary>    
    public object Model
    {
      get
      {
        return this.modelInstance;
      }

      set
      {
        this.modelInstance = value;
      }
    }

    /// <summary>
    /// Gets or sets owner 
    /// </summary>
    public Control Owner
    {
      get
      {
        return this.owner;
      }

      set
      {
        this.owner = value;
      }
    }

    /// <summary>
    /// Gets model as type
    /// </summary>
    /// <typeparam name="T">Type</typeparam>
    /// <returns>Model as type</returns>
    public T GetModel<T>() where T : class
    {
      // Returns null when the model is missing or is not of type T.
      return this.Model as T;
    }

    /// <summary>
    /// Sets model
    /// </summary>
    /// <typeparam name="T">Type of model</typeparam>
    /// <param name="model">Model</param>
    public void SetModel<T> (T model) where T : class
    {
      this.Model = model;
    }

    private object modelInstance;

    [NonSerialized]
    private Control owner;
  }
}

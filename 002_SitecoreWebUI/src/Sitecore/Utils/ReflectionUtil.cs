using System;
using System.Linq;
using System.Reflection;

namespace Sitecore.Utils
{
  public static class ReflectionUtil
  {
    /// <summary>
    /// Sets a property found by name, case-insensitively, converting the value to its type.
    /// </summary>
    public static void SetProperty(object target, string name, object value)
    {
      PropertyInfo property = target.GetType().GetProperty(name, BindingAccess.InvokeMethod | BindingFlags.Instance);
      if (property == null)
      {
        throw new MissingMemberException(target.GetType().FullName, name);
      }

      Type type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
      object converted = value == null || type.IsInstanceOfType(value) ? value
        : type.IsEnum ? Enum.Parse(type, value.ToString(), true)
        : Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
      property.SetValue(target, converted, null);
    }

    public static T GetAttribute<T>(Type type, bool inherit) where T : Attribute
    {
      return type.GetAttributes<T>(inherit).FirstOrDefault();
    }

    /// <summary>
    /// An instance of the type as T; null where it isn't one, or, with <paramref name="assert"/>,
    /// an exception.
    /// </summary>
    public static T CreateObject<T>(Type type, bool assert) where T : class
    {
      var instance = type == null ? null : Activator.CreateInstance(type) as T;
      if (instance == null && assert)
      {
        throw new InvalidOperationException("Could not create an instance of " + typeof(T).FullName + " from " + type);
      }

      return instance;
    }
  }

  public static class TypeExtensions
  {
    public static T[] GetAttributes<T>(this Type type, bool inherit) where T : Attribute
    {
      return type.GetCustomAttributes(typeof(T), inherit).Cast<T>().ToArray();
    }

    /// <summary>
    /// The attributes of the type's property of that name; none where it has no such property.
    /// </summary>
    public static T[] GetAttributes<T>(this Type type, string propertyName) where T : Attribute
    {
      PropertyInfo property = string.IsNullOrEmpty(propertyName) ? null : type.GetProperty(propertyName);
      return property == null ? new T[0] : property.GetCustomAttributes(typeof(T), true).Cast<T>().ToArray();
    }
  }
}

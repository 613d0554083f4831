using Sitecore.Diagnostics;
using Sitecore.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Sitecore.ComponentModel
{
    /// <summary>
    /// Manages model binders
    /// </summary>
    public class Binder
    {
        /// <summary>
        /// The instance
        /// </summary>
        private static readonly Binder Instance = new Binder();

        /// <summary>
        /// The model binder creator
        /// </summary>
        private IModelBinderFactory modelBinderFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="Binder"/> class.
        /// </summary>
        public Binder()
        {
            // default binding factory
            this.modelBinderFactory = new DefaultModelBinderFactory();
        }

        /// <summary>
        /// Gets the current instance of binder
        /// </summary>
        public static Binder Current
        {
            // One process-wide instance. Replacing its factory changes binder lookup for every
            // caller.
            get { return Instance; }
        }

        /// <summary>
        /// Gets the model binder factory.
        /// </summary>
        /// <returns>The model binder factory</returns>
        public IModelBinderFactory GetModelBinderFactory()
        {
            return this.modelBinderFactory;
        }

        /// <summary>
        /// Sets the model binder factory
        /// </summary>
        /// <param name="binderFactory">The binder factory.</param>
        public void GetModelBinderFactory(IModelBinderFactory binderFactory)
        {
            // A factory is always required; null is rejected.
            Assert.ArgumentNotNull(binderFactory, "modelBinderFactory");
            this.modelBinderFactory = binderFactory;
        }
    }

    /// <summary>
    /// Bind Model attribute
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public class BindModelAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BindModelAttribute"/> class.
        /// </summary>
        /// <param name="modelBinderType">Type of the model binder.</param>
        public BindModelAttribute(Type modelBinderType)
        {
            // A null binder type falls back to DefaultModelBinder, so ModelBinderType is never
            // null.
            this.ModelBinderType = modelBinderType ?? typeof(DefaultModelBinder);
        }

        /// <summary>
        /// Gets the type of the model binder.
        /// </summary>
        /// <value>
        /// The type of the model binder.
        /// </value>
        public Type ModelBinderType { get; private set; }
    }

    /// <summary>
    /// Binds a generic model
    /// </summary>
    public class DefaultModelBinder : IModelBinder
    {
        /// <summary>
        /// Binds the data to the model.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="values">The dictionary.</param>
        public virtual void BindToModel(object model, IDictionary values)
        {
            // The model is required. Null or empty values are a no-op, not an error.
            Assert.ArgumentNotNull(model, "model");
            if (values == null || values.Count <= 0)
            {
                return;
            }

            foreach (DictionaryEntry pair in values)
            {
                // Keys are turned into strings, and each one is treated as a property name or path
                // on the model.
                this.Save(model, pair.Key.ToString(), pair.Value);
            }
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="property">The property.</param>
        /// <returns>The property value.</returns>
        public virtual object GetValue(object model, string property)
        {
            Assert.ArgumentNotNull(model, "model");
            object result = null;
            if (!string.IsNullOrEmpty(property))
            {
                try
                {
                    // Eval accepts dotted paths such as "Version.Number". When that fails, the
                    // name is retried as an indexer, "[property]", so that dictionary-like models
                    // work.
                    result = System.Web.UI.DataBinder.Eval(model, property);
                }
                catch
                {
                    try
                    {
                        result = System.Web.UI.DataBinder.Eval(model, "[" + property + "]");
                    }
                    catch
                    {
                        // Any lookup failure yields null rather than an exception.
                        result = null;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Saves the bind value.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="value">The value.</param>
        protected virtual void Save(object model, string propertyName, object value)
        {
            if (!string.IsNullOrEmpty(propertyName))
            {
                try
                {
                    // Every exception is swallowed, so keys that match no writable property are
                    // skipped silently.
                    Utils.ReflectionUtil.SetProperty(model, propertyName, value);
                }
                catch
                {
                }
            }
        }
    }

    /// <summary>
    /// Binds an item model
    /// </summary>
    public class ItemModelBinder : DefaultModelBinder
    {
        /// <summary>
        /// Model property set handler.
        /// </summary>
        private static readonly Dictionary<string, Func<object, string, object>> ItemPropertiesHandler = new Dictionary
            <string, Func<object, string, object>> { { typeof(Data.Items.Item) + "SetParentID", (o, p) => { ((Data.Items.Item)o).MoveTo(((Data.Items.Item)o).Database.GetItem(p)); return null; } },
                { typeof(Data.Items.Item) + "SetDisplayName", (o, p) => ((Data.Items.Item)o).Edit(i => i["__DisplayName"] = p) },
                { typeof(Data.Items.Item) + "GetDisplayName", (o, p) => ((Data.Items.Item)o).DisplayName },
                { typeof(Data.Items.Item) + "GetName", (o, p) => ((Data.Items.Item)o).Name },
                { typeof(Data.Items.Item) + "SetName", (o, p) => ((Data.Items.Item)o).Edit(i => i.Name = p) },
                { typeof(Data.Items.Item) + "GetID", (o, p) => ((Data.Items.Item)o).ID },
                { typeof(Data.Items.Item) + "GetParentID", (o, p) => ((Data.Items.Item)o).ParentID },
                { typeof(Data.Items.Item) + "GetTemplateName", (o, p) => ((Data.Items.Item)o).TemplateName },
                { typeof(Data.Items.Item) + "GetTemplateID", (o, p) => ((Data.Items.Item)o).TemplateID },
                { typeof(Data.Items.Item) + "GetVersion.Number", (o, p) => ((Data.Items.Item)o).Version.Number },
                { typeof(Data.Items.Item) + "GetLanguage.Name", (o, p) => ((Data.Items.Item)o).Language.Name },
                { typeof(Data.Items.Item) + "GetChildren", (o, p) => ((Data.Items.Item)o).Children } };

        /// <summary>
        /// Binds the data to the model.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="values">The dictionary.</param>
        /// <exception cref="System.ArgumentNullException">model</exception>
        /// <exception cref="System.ArgumentException">values</exception>
        public override void BindToModel(object model, IDictionary values)
        {
            Assert.IsTrue(model is Data.Items.Item, "The model has a wrong type");
            this.BindToModel(model as Data.Items.Item, values);
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="property">The property.</param>
        /// <returns>The property value.</returns>
        public override object GetValue(object model, string property)
        {
            Assert.IsTrue(model is Data.Items.Item, "The model has a wrong type");
            object result = null;
            if (!string.IsNullOrEmpty(property))
            {
                var item = model as Data.Items.Item;
                if (item != null)
                {
                    // A real field takes priority. Note that a field with an empty value returns
                    // "" and does not fall through to the other lookups.
                    Data.Fields.Field field = item.Fields[property];
                    var handlerValue = field != null ? field.Value : this.TryToGetFromDelegate(item, property);

                    // A getter that returns null, or no getter at all, falls back to reflection or
                    // the indexer through the base class.
                    if (handlerValue == null)
                    {
                        handlerValue = base.GetValue(model, property);
                    }

                    result = handlerValue;
                }
            }

            return result;
        }

        /// <summary>
        /// Tries to get value from delegate.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="property">The property.</param>
        /// <returns>Property value</returns>
        protected object TryToGetFromDelegate(Data.Items.Item model, string property)
        {
            Func<object, string, object> getHandler = GetInvokeDelegate(model, property, "Get");

            if (getHandler == null)
            {
                return null;
            }

            return getHandler(model, null);
        }

        /// <summary>
        /// Binds the data to the model.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="values">The dictionary.</param>
        /// <exception cref="System.ArgumentNullException">model</exception>
        /// <exception cref="System.ArgumentException">values</exception>
        protected virtual void BindToModel(Data.Items.Item model, IDictionary values)
        {
            if (values != null && values.Count > 0)
            {
                Assert.ArgumentNotNull(model, "model");

                // Square brackets are trimmed, so "[Title]" and "Title" both target the field
                // Title. Only keys that match an existing field are collected, and the array is
                // taken before anything is written or removed.
                var pairs = values.OfType<DictionaryEntry>().Where(f => model.Fields[f.Key.ToString().Trim(new[] { '[', ']' })] != null).ToArray();

                // All field writes happen inside a single edit session.
                model.Editing.BeginEdit();
                try
                {
                    pairs.ForEach(f => model[f.Key.ToString().Trim(new[] { '[', ']' })] = (f.Value ?? string.Empty).ToString());
                    model.Editing.EndEdit();

                    // Field keys are removed by their original, untrimmed key, so that the later
                    // steps do not write the same entries again. The caller's dictionary is
                    // mutated.
                    pairs.ForEach(f => values.Remove(f.Key));

                    // Order matters: fields are written first, then the handler-backed properties
                    // (name, display name, parent), and then reflection handles whatever keys are
                    // left.
                    this.UpdateDelegateProperties(model, values);

                    base.BindToModel(model, values);
                }
                catch
                {
                    model.Editing.CancelEdit();
                    throw;
                }
            }
        }

        /// <summary>
        /// Updates the delegate properties values
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="fields">The fields.</param>
        protected void UpdateDelegateProperties(Data.Items.Item model, IDictionary fields)
        {
            // Keys are collected and removed after the loop, because removing them while
            // enumerating the dictionary would throw.
            var keys = new List<object>();

            if (fields != null)
            {
                foreach (DictionaryEntry field in fields)
                {
                    Func<object, string, object> setHandler = GetInvokeDelegate(model, field.Key.ToString(), "Set");
                    if (setHandler != null)
                    {
                        // A null value is passed to the setter as the empty string.
                        setHandler(model, (field.Value ?? string.Empty).ToString());
                        keys.Add(field.Key);
                    }
                }

                keys.ToArray().ForEach(fields.Remove);
            }
        }

        /// <summary>
        /// Gets the invoke delegate.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="property">The property.</param>
        /// <param name="prefix">The prefix.</param>
        /// <returns>Delegate if found</returns>
        private static Func<object, string, object> GetInvokeDelegate(Data.Items.Item model, string property, string prefix)
        {
            // The key uses the runtime type, so handlers are found only when the model's type is
            // exactly Item, not a subclass.
            return ItemPropertiesHandler.Get(string.Join(string.Empty, model.GetType(), prefix, property));
        }
    }

    /// <summary>
    /// Binds a model
    /// </summary>
    public class CustomItemModelBinder : ItemModelBinder
    {
        /// <summary>
        /// Binds the data to the model.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="values">The dictionary.</param>
        /// <exception cref="System.ArgumentNullException">model</exception>
        /// <exception cref="System.ArgumentException">values</exception>
        public override void BindToModel(object model, IDictionary values)
        {
            Assert.IsTrue(model is Data.Items.CustomItem, "The model has a wrong type");
            this.BindToModel(model as Data.Items.CustomItem, values);
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="property">The property.</param>
        /// <returns>The property value.</returns>
        public override object GetValue(object model, string property)
        {
            Assert.IsTrue(model is Data.Items.CustomItem, "The model has a wrong type");
            if (!string.IsNullOrEmpty(property))
            {
                var item = model as Data.Items.CustomItem;
                if (item != null)
                {
                    Data.Fields.Field field = item.InnerItem.Fields[property];
                    var handlerValue = field != null ? field.Value : this.TryToGetFromDelegate(item.InnerItem, property);

                    if (handlerValue == null)
                    {
                        handlerValue = new DefaultModelBinder().GetValue(model, property);
                    }

                    return handlerValue;
                }
            }

            return null;
        }

        /// <summary>
        /// Binds the data to the model.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="values">The dictionary.</param>
        /// <exception cref="System.ArgumentNullException">model</exception>
        /// <exception cref="System.ArgumentException">values</exception>
        protected virtual void BindToModel(Data.Items.CustomItem model, IDictionary values)
        {
            if (values != null && values.Count > 0)
            {
                // Unlike the Item binder, keys are used as they are, without trimming brackets.
                var pairs = values.OfType<DictionaryEntry>().Where(f => model.InnerItem.Fields[f.Key.ToString()] != null).ToArray();

                model.InnerItem.Editing.BeginEdit();
                try
                {
                    pairs.ForEach(f => model[f.Key.ToString()] = (f.Value ?? string.Empty).ToString());
                    model.InnerItem.Editing.EndEdit();
                    pairs.ForEach(f => values.Remove(f.Key));

                    this.UpdateDelegateProperties(model.InnerItem, values);

                    new DefaultModelBinder().BindToModel(model, values);
                }
                catch
                {
                    model.InnerItem.Editing.CancelEdit();
                    throw;
                }
            }
        }
    }

    /// <summary>
    /// Default Model Binder Factory
    /// </summary>
    public class DefaultModelBinderFactory : IModelBinderFactory
    {
        /// <summary>
        /// The default binders
        /// </summary>
        private static readonly IDictionary<Type, IModelBinder> DefaultBinders = new Dictionary<Type, IModelBinder>
            {
                { typeof(Data.Items.CustomItem), new CustomItemModelBinder() },
                { typeof(Data.Items.Item), new ItemModelBinder() },
                { typeof(object), new DefaultModelBinder() }
            };

        /// <summary>
        /// The bind attributes
        /// </summary>
        private readonly Hashtable binders;

        /// <summary>
        /// The lock object
        /// </summary>
        private readonly object lockObject;

        /// <summary>
        /// Initializes a new instance of the <see cref="DefaultModelBinderFactory"/> class.
        /// </summary>
        public DefaultModelBinderFactory()
        {
            this.binders = new Hashtable();
            this.lockObject = new object();
        }

        /// <summary>
        /// Gets the binder.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns>IModelBinder instance</returns>
        public IModelBinder GetBinder(Type type)
        {
            Assert.ArgumentNotNull(type, "type");

            // Order: a BindModel attribute wins, then the built-in binder for CustomItem, Item or
            // a subclass of either, then the object binder. Interfaces are not subclasses of
            // object, so they reach only the final fallback.
            IModelBinder result = this.GetBinderFromAttibute(type) ?? DefaultBinders.FirstOrDefault(p => p.Key == type || type.IsSubclassOf(p.Key)).Value ?? DefaultBinders[typeof(object)];

            return result;
        }

        /// <summary>
        /// Gets the binder from attibute.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns>IModelBinder or null</returns>
        private IModelBinder GetBinderFromAttibute(Type type)
        {
            Type binderType = null;

            // The cache holds only types that carry the attribute, so types without it are
            // inspected again on every call.
            if (this.binders.ContainsKey(type))
            {
                binderType = (Type)this.binders[type];
            }
            else
            {
                var attribute = Utils.ReflectionUtil.GetAttribute<BindModelAttribute>(type, false);
                if (attribute != null && attribute.ModelBinderType != null)
                {
                    this.AddBinder(type, attribute.ModelBinderType);
                    binderType = attribute.ModelBinderType;
                }
            }

            if (binderType == null)
            {
                return null;
            }

            // A new binder instance is created on every call; only the binder type is cached.
            return Utils.ReflectionUtil.CreateObject<IModelBinder>(binderType, true);
        }

        /// <summary>
        /// Adds the binder.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="modelBinderType">Type of the model binder.</param>
        private void AddBinder(Type type, Type modelBinderType)
        {
            Assert.ArgumentNotNull(type, "type");
            Assert.ArgumentNotNull(modelBinderType, "modelBinderType");
            // Double-checked insert. Two threads can both find the type missing, and the second
            // check under the lock keeps Hashtable.Add from throwing on the duplicate key.
            if (this.binders.ContainsKey(type))
            {
                return;
            }

            lock (this.lockObject)
            {
                if (this.binders.ContainsKey(type))
                {
                    return;
                }

                this.binders.Add(type, modelBinderType);
            }
        }
    }
}

namespace Sitecore.Web.UI.WebControls
{
    using ComponentModel;

    using System;
    using System.ComponentModel;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    using Sitecore.Diagnostics;

    /// <summary>
    /// The template field.
    /// </summary>
    public class TemplateField : DataField
    {
        #region Fields

        /// <summary>
        /// The default read template.
        /// </summary>
        private class DefaultReadTemplate : ITemplate
        {
            #region Properties

            /// <summary>
            /// Gets the field.
            /// </summary>
            public TemplateField Field { get; private set; }

            #endregion

            #region Public methods

            /// <summary>
            /// Initializes a new instance of the <see cref="TemplateField.DefaultReadTemplate"/> class.
            /// </summary>
            /// <param name="field">
            /// The field.
            /// </param>
            public DefaultReadTemplate([NotNull] TemplateField field)
            {
                Field = field;
            }

            /// <summary>
            /// Instantiates the in.
            /// </summary>
            /// <param name="container">
            /// The container.
            /// </param>
            public void InstantiateIn([NotNull] Control container)
            {
                var label = new Label();
                // Text is filled at data binding, because the data item is known only then.
                label.DataBinding += OnDataBinding;

                container.Controls.Add(label);
            }

            #endregion

            #region Methods

            /// <summary>
            /// Called when [data binding].
            /// </summary>
            /// <param name="sender">
            /// The sender.
            /// </param>
            /// <param name="e">
            /// The <see cref="EventArgs"/> instance containing the event data.
            /// </param>
            private void OnDataBinding(object sender, EventArgs e)
            {
                var label = (Label)sender;
                // The binding container must be a FieldEditor, as TemplateContainer declares; any
                // other container makes the cast throw.
                var fieldEditor = (FieldEditor)label.BindingContainer;

                if (fieldEditor.DataItem != null)
                {
                    // The value is read by Field.Name through the binder for the item's runtime
                    // type. Null shows as empty. It is HTML-encoded because Label renders Text as
                    // is.
                    label.Text = HttpUtility.HtmlEncode(
                        (
                            ComponentModel.Binder.Current.GetModelBinderFactory().GetBinder(fieldEditor.DataItem.GetType())
                                .GetValue(fieldEditor.DataItem, Field.Name) ?? string.Empty).ToString());
                }
            }

            #endregion
        }

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TemplateField"/> class.
        /// </summary>
        public TemplateField()
        {
            // Every field starts with a read template that shows its value as encoded text. Markup
            // may replace it.
            ReadTemplate = new DefaultReadTemplate(this);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Exposes AssociatedControlId under the name AssociatedControlID.
        /// </summary>
        [NotNull]
        public string AssociatedControlID
        {
            get
            {
                return AssociatedControlId;
            }

            set
            {
                AssociatedControlId = value;
            }
        }

        /// <summary>
        /// Gets or sets the edit template.
        /// </summary>
        /// <value>The edit template.</value>
        [DefaultValue(null)]
        [TemplateContainer(typeof(FieldEditor), BindingDirection.TwoWay)]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [Browsable(false)]
        public ITemplate EditTemplate
        {
            get
            {
                return base.EditTemplate;
            }

            set
            {
                // Unlike ReadTemplate, this accepts null.
                base.EditTemplate = value;
            }
        }

        /// <summary>
        /// Gets or sets the read template.
        /// </summary>
        /// <value>The read template.</value>
        [DefaultValue(null)]
        [TemplateContainer(typeof(FieldEditor), BindingDirection.OneWay)]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [Browsable(false)]
        public ITemplate ReadTemplate
        {
            get
            {
                return base.ReadTemplate;
            }

            set
            {
                // Null is rejected, so a read template is always present.
                Assert.ArgumentNotNull(value, "value");

                base.ReadTemplate = value;
            }
        }

        #endregion
    }
}

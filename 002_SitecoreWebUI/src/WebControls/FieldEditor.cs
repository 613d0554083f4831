using System.Web;
using System.Web.UI.WebControls;

namespace Sitecore.Web.UI.WebControls
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Drawing.Design;
    using System.Linq;
    using System.Web.UI;
    using Sitecore.ComponentModel;
    using Sitecore.Diagnostics;
    using Sitecore.Utils;
    using Sitecore.Web.UI.Validation;
    using Sitecore.Web.UI.WebControls.Extensions;
    using IValidator = Sitecore.Web.UI.Validation.IValidator;
    using ValidatorCollection = Sitecore.Web.UI.Validation.ValidatorCollection;

    /// <summary>
    /// Represents the fields editor
    /// </summary>
    [ToolboxData("<{0}:FieldEditor runat=server /></{0}:FieldEditor>")]
    [Designer(typeof(ComplexControlDesigner))]
    [ParseChildren(true, "Fields")]
    public class FieldEditor : CompositeDataBoundControl, IDataItemContainer, INamingContainer, IValidateChangeTracking
    {
        #region Fields
        #region Static

        /// <summary>
        /// The event deleted.
        /// </summary>
        private static readonly object eventDeleted;

        /// <summary>
        /// The event deleting.
        /// </summary>
        private static readonly object eventDeleting;

        /// <summary>
        /// The event inserted.
        /// </summary>
        private static readonly object eventInserted;

        /// <summary>
        /// The event inserting.
        /// </summary>
        private static readonly object eventInserting;

        /// <summary>
        /// The event updated.
        /// </summary>
        private static readonly object eventUpdated;

        /// <summary>
        /// The event updating.
        /// </summary>
        private static readonly object eventUpdating;
        #endregion

        /// <summary>
        /// Validators collected for each editable field, keyed by field name with dots and spaces
        /// replaced by underscores. Cleared on every data bind.
        /// </summary>
        private readonly ValidatorDictionary validatorCollection;

        /// <summary>
        /// The bound field values.
        /// </summary>
        private OrderedDictionary boundFieldValues;

        /// <summary>
        /// The data key name.
        /// </summary>
        private string[] dataKeyName;

        /// <summary>
        /// The field collection.
        /// </summary>
        private DataFieldCollection fieldCollection;

        /// <summary>
        /// The validaiton engines
        /// </summary>
        private ValidationEngineCollection validaitonEngines;

        /// <summary>
        /// The validated
        /// </summary>
        private bool validated;

        /// <summary>
        /// The key field values.
        /// </summary>
        private IOrderedDictionary keyFieldValues;
        #endregion

        #region Constructors
        /// <summary>
        /// Each event key is a distinct object instance, so handlers in the shared Events list
        /// never collide across the six events.
        /// </summary>
        static FieldEditor()
        {
            eventInserting = new object();
            eventInserted = new object();
            eventUpdating = new object();
            eventUpdated = new object();
            eventDeleting = new object();
            eventDeleted = new object();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FieldEditor"/> class.
        /// </summary>
        public FieldEditor()
        {
            this.validatorCollection = new ValidatorDictionary();
            this.AddClass("field-editor");
        }

        #endregion

        #region Events

        /// <summary>
        /// Occurs when Field editor item deleted.
        /// </summary>
        public event EventHandler<FieldEditorDeletedEventArgs> Deleted
        {
            add { this.Events.AddHandler(eventDeleted, value); }
            remove { this.Events.RemoveHandler(eventDeleted, value); }
        }

        /// <summary>
        /// Occurs when Field editor item deleting.
        /// </summary>
        public event EventHandler<FieldEditorDeletingEventArgs> Deleting
        {
            add { this.Events.AddHandler(eventDeleting, value); }
            remove { this.Events.RemoveHandler(eventDeleting, value); }
        }

        /// <summary>
        /// Occurs when Field editor item inserted.
        /// </summary>
        public event EventHandler<FieldEditorInsertedEventArgs> Inserted
        {
            add { this.Events.AddHandler(eventInserted, value); }
            remove { this.Events.RemoveHandler(eventInserted, value); }
        }

        /// <summary>
        /// Occurs when Field editor item inserting.
        /// </summary>
        public event EventHandler<FieldEditorInsertingEventArgs> Inserting
        {
            add { this.Events.AddHandler(eventInserting, value); }
            remove { this.Events.RemoveHandler(eventInserting, value); }
        }

        /// <summary>
        /// Occurs when Field editor item updated.
        /// </summary>
        public event EventHandler<FieldEditorUpdatedEventArgs> Updated
        {
            add { this.Events.AddHandler(eventUpdated, value); }
            remove { this.Events.RemoveHandler(eventUpdated, value); }
        }

        /// <summary>
        /// Occurs when Field editor item updating.
        /// </summary>
        public event EventHandler<FieldEditorUpdatingEventArgs> Updating
        {
            add { this.Events.AddHandler(eventUpdating, value); }
            remove { this.Events.RemoveHandler(eventUpdating, value); }
        }

        #endregion

        #region Public

        /// <summary>
        /// Represents the value indicating whether the ValueObject changed.
        /// </summary>
        public virtual bool IsChanged
        {
            get
            {
                // Compares values by position only, in field order. The snapshot taken at bind
                // time must therefore be extracted the same way as GetValues (keys excluded) for
                // an unchanged form to report false.
                return !BoundFieldValues.Values.OfType<object>().SequenceEqual(this.GetValues().Values.OfType<object>());
            }
        }

        /// <summary>
        /// Represents the item object included in this container instance.
        /// </summary>
        public object DataItem
        {
            get;
            private set;
        }

        /// <summary>
        /// Represents the index of the item that is bound to the data-bound control.
        /// </summary>
        public int DataItemIndex
        {
            get { return 0; }
        }

        /// <summary>
        /// Represents the display index of the item.
        /// </summary>
        public int DisplayIndex
        {
            get { return 0; }
        }

        /// <summary>
        /// The data field to use as the unique key for a record.
        /// </summary>
        [Editor("System.Web.UI.Design.WebControls.DataFieldEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(UITypeEditor))]
        [TypeConverter(typeof(StringArrayConverter))]
        [DefaultValue(null)]
        public string[] DataKeyNames
        {
            // Never returns null; an unset value reads as an empty array so Array.IndexOf and
            // foreach callers need no null check.
            get { return this.dataKeyName ?? Enumerable.Empty<string>().ToArray(); }
            // The array is cloned so later changes to the caller's array do not alter the keys
            // used here.
            set { this.dataKeyName = (string[])(value ?? Enumerable.Empty<string>().ToArray()).Clone(); }
        }

        /// <summary>
        /// Gets the DataFieldCollection.
        /// </summary>
        [PersistenceMode(PersistenceMode.InnerDefaultProperty)]
        public DataFieldCollection Fields
        {
            get { return this.fieldCollection ?? (this.fieldCollection = new DataFieldCollection()); }
        }

        /// <summary>
        /// Get or set the field editor's validain engines
        /// </summary>
        public ValidationEngineCollection ValidationEngines
        {
            get
            {
                // Falls back to the global engine collection until an instance collection is
                // assigned; null cannot be assigned.
                return this.validaitonEngines ?? Sitecore.Web.UI.Validation.ValidationEngines.Engines;
            }
            set
            {
                Assert.ArgumentNotNull(value, "value");
                this.validaitonEngines = value;
            }
        }

        /// <summary>
        /// Gets the validation group.
        /// </summary>
        /// <value>The validation group.</value>
        public string ValidationGroup
        {
            get;
            set;
        }

        public override string ClientID
        {
            get
            {
                // Appends the control's own ID to the base client ID, so the rendered id differs
                // from what the base class would produce. The client validation script selects the
                // element by this value.
                return base.ClientID + this.ClientIDSeparator + this.ID;
            }
        }

        #endregion

        #region Protected

        /// <summary>
        /// Gets the bound fields value.
        /// </summary>
        protected IOrderedDictionary BoundFieldValues
        {
            get { return this.boundFieldValues ?? (this.boundFieldValues = new OrderedDictionary()); }
        }

        /// <summary>
        /// Gets bound keys values.s
        /// </summary>
        protected IOrderedDictionary KeyValues
        {
            get { return this.keyFieldValues ?? (this.keyFieldValues = new OrderedDictionary()); }
        }

        /// <summary>
        /// Gets the name of the XML element that this server control creates.
        /// </summary>
        protected override string TagName
        {
            get { return this.TagKey.ToString().ToLower(); }
        }

        /// <summary>
        /// Gets the System.Web.UI.HtmlTextWriterTag value that corresponds to this Web server control. This property is used primarily by control developers.
        /// </summary>
        protected override HtmlTextWriterTag TagKey
        {
            get { return HtmlTextWriterTag.Div; }
        }
        #endregion

        #region Methods
        #region Public

        /// <summary>
        /// Deletes a record from the underlying data source that is associated with this control.
        /// </summary>
        public virtual void DeleteItem()
        {
            // Delete needs a bound record; without one there are no meaningful keys or old values
            // to send.
            Assert.ArgumentNotNull(this.DataItem, "this.DataItem");
            DataSourceView view = null;

            // The view is fetched only when a data source is attached. Otherwise it stays null and
            // the Deleting handler must do the work and cancel.
            if (this.IsBoundUsingDataSourceID || (this.DataSource != null))
            {
                view = this.GetData();
                Assert.ArgumentNotNull(view, "The control does not have an attached data view");
            }

            FieldEditorDeletingEventArgs e = new FieldEditorDeletingEventArgs();
            this.BoundFieldValues.CopyTo(e.OldValues);
            foreach (DictionaryEntry dictionaryEntry in this.KeyValues)
            {
                e.Keys.Add(dictionaryEntry.Key, dictionaryEntry.Value);
            }

            // Handlers may change e.Keys and e.OldValues or cancel. Without a DataSourceID,
            // OnDeleting throws unless a handler cancels.
            this.OnDeleting(e);
            if (!e.Cancel)
            {
                if (this.IsBoundUsingDataSourceID || (this.DataSource != null))
                {
                    // The callback raises Deleted and rebinds when there was no error or a handler
                    // marked it handled.
                    view.Delete(e.Keys, e.OldValues, (i, ex) => this.HandleDeleteCallback(i, ex, e.Keys, e.OldValues));
                }
            }
        }

        /// <summary>
        /// Inserts a new record into the underlying data source that is associated with this control.
        /// </summary>
        public virtual void InsertItem()
        {
            DataSourceView view = null;
            // Validation runs before the view is fetched, so an invalid form never reaches the
            // data source or the Inserting event.
            if (!this.Validate())
            {
                return;
            }

            if (this.IsBoundUsingDataSourceID || (this.DataSource != null))
            {
                view = this.GetData();
                Assert.ArgumentNotNull(view, "The control does not have an attached data view");
            }

            FieldEditorInsertingEventArgs e = new FieldEditorInsertingEventArgs();
            // Key fields are included, since a new record must carry its own key values.
            this.ExtractRowValues(e.Values, true);
            this.OnInserting(e);
            if (!e.Cancel)
            {
                if (this.IsBoundUsingDataSourceID || (this.DataSource != null))
                {
                    view.Insert(e.Values, (i, ex) => this.HandleInsertCallback(i, ex, e.Values));
                }
            }
        }

        /// <summary>
        /// Updates a record into the underlying data source that is associated with this control.
        /// </summary>
        public virtual void UpdateItem()
        {
            // Update needs a bound record to supply keys and old values.
            Assert.ArgumentNotNull(this.DataItem, "this.DataItem");
            if (!this.Validate())
            {
                return;
            }

            DataSourceView view = null;

            if (this.IsBoundUsingDataSourceID || (this.DataSource != null))
            {
                view = this.GetData();
                Assert.ArgumentNotNull(view, "The control does not have an attached data view");
            }

            FieldEditorUpdatingEventArgs e = new FieldEditorUpdatingEventArgs();
            this.BoundFieldValues.CopyTo(e.OldValues);
            // New values include key fields, so handlers and the view see a complete record.
            this.ExtractRowValues(e.NewValues, true);
            foreach (DictionaryEntry dictionaryEntry in this.KeyValues)
            {
                e.Keys.Add(dictionaryEntry.Key, dictionaryEntry.Value);
            }

            this.OnUpdating(e);
            if (!e.Cancel)
            {
                // Skipped when no field value differs from the bind-time snapshot. In that case no
                // Updated event is raised and nothing is rebound.
                if ((this.IsBoundUsingDataSourceID || (this.DataSource != null)) && this.IsChanged)
                {
                    view.Update(e.Keys, e.NewValues, e.OldValues, (i, ex) => this.HandleUpdateCallback(i, ex, e.Keys, e.OldValues, e.NewValues));
                }
            }
        }

        /// <summary>
        /// Discards user edits by forcing a fresh bind from the data source.
        /// </summary>
        public virtual void RejectChanges()
        {
            this.RequiresDataBinding = true;
            this.EnsureDataBound();
        }

        /// <summary>
        /// Gets the edited item values.
        /// </summary>
        /// <returns>Values.</returns>
        public virtual OrderedDictionary GetValues()
        {
            OrderedDictionary values = new OrderedDictionary();
            // Keys are excluded, matching the bind-time snapshot used by IsChanged.
            this.ExtractRowValues(values, false);

            return values;
        }

        /// <summary>
        /// Runs all validators once per control instance, which means once per request; later calls
        /// reuse the cached results. A null fieldName asks the collection about the overall result.
        /// </summary>
        public bool Validate(string fieldName = null)
        {
            if (!this.validated)
            {
                this.validatorCollection.Validate();
                this.validated = true;
            }

            return this.validatorCollection.IsValid(fieldName);
        }
        #endregion

        #region Protected

        /// <summary>
        /// The add attributes to render.
        /// </summary>
        /// <param name="writer">
        /// The writer.
        /// </param>
        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            Assert.ArgumentNotNull(writer, "writer");

            // Writes the id only when no server ID is set.
            if (this.ID == null)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Id, this.ClientID);
            }

            base.AddAttributesToRender(writer);
        }

        /// <summary>
        /// Called by the ASP.NET page framework to notify server controls that use composition-based implementation to create any child controls they contain in preparation for posting back or rendering.
        /// </summary>
        protected override void CreateChildControls()
        {
            if (this.RequiresDataBinding)
            {
                // Clears the stored item count so the base class recreates children from data
                // rather than from view state.
                this.ViewState["_!ItemCount"] = null;
            }

            base.CreateChildControls();
        }

        /// <summary>
        /// The create child controls.
        /// </summary>
        /// <param name="dataSource">
        /// The data source.
        /// </param>
        /// <param name="dataBinding">
        /// The data binding.
        /// </param>
        /// <returns>
        /// The number of child controls created.
        /// </returns>
        protected override int CreateChildControls(IEnumerable dataSource, bool dataBinding)
        {
            if (dataBinding)
            {
                // Validators are rebuilt during binding, so old ones must go first or they would
                // be registered twice.
                this.validatorCollection.Clear();
                DataSourceView view = this.GetData();
                Assert.ArgumentNotNull(view, "The control does not have an attached data view");

                if (dataSource != null)
                {
                    IEnumerator enumerator = dataSource.GetEnumerator();
                    // Only the first record is used; an empty source leaves DataItem unchanged.
                    if (enumerator.MoveNext())
                    {
                        this.DataItem = enumerator.Current;
                    }
                }

                foreach (DataField dataControlField in this.Fields)
                {
                    this.InitializeField(dataControlField);
                }

                // Binds children without raising this control's own DataBinding event. This fires
                // each container's DataBinding handler, which builds that field's validators.
                this.DataBind(false);
                // Keys are read after binding so they come from the DataItem just set.
                this.InitializeKeys();
                return this.Controls.Count;
            }

            return 0;
        }

        /// <summary>
        /// Transfers all key values from the current data row into the KeyValues property.
        /// </summary>
        protected virtual void InitializeKeys()
        {
            // Existing keys are kept when no record is bound.
            if (this.DataKeyNames != null)
            {
                if (this.DataItem != null)
                {
                    this.KeyValues.Clear();
                    foreach (string keyName in this.DataKeyNames)
                    {
                        // A name that is not a property of DataItem fails here.
                        object keyValue = DataBinder.GetPropertyValue(this.DataItem, keyName);
                        this.KeyValues.Add(keyName, keyValue);
                    }
                }
            }
        }

        /// <summary>
        /// The ensure data bound.
        /// </summary>
        protected override void EnsureDataBound()
        {
            base.EnsureDataBound();
            // A DataSourceID-bound control is handled by the base call; only an object DataSource
            // needs the explicit bind here.
            if (!this.IsBoundUsingDataSourceID)
            {
                if (this.DataSource != null)
                {
                    if (this.RequiresDataBinding)
                    {
                        this.DataBind();
                        this.RequiresDataBinding = false;
                    }
                }
            }
        }

        /// <summary>
        /// Extracts the current field values from the hosted child controls and populates a dictionary that can be used to update or add a new record.
        /// </summary>
        /// <param name="fieldValues">
        /// The field values.
        /// </param>
        /// <param name="includeKeys">
        /// The include keys.
        /// </param>
        protected virtual void ExtractRowValues(IOrderedDictionary fieldValues, bool includeKeys)
        {
            Assert.ArgumentNotNull(fieldValues, "fieldValues");

            if (fieldValues != null)
            {
                foreach (DataField dataControlField in this.Fields)
                {
                    if (!dataControlField.ReadOnly)
                    {
                        if (dataControlField.EditTemplate != null && dataControlField.EditTemplate is IBindableTemplate)
                        {
                            foreach (DictionaryEntry val in ((IBindableTemplate)dataControlField.EditTemplate).ExtractValues(this))
                            {
                                // With includeKeys false, any key listed in DataKeyNames is
                                // dropped. A later field with the same key overwrites an earlier
                                // one.
                                if (includeKeys || (Array.IndexOf(this.DataKeyNames, val.Key) == -1))
                                {
                                    fieldValues[val.Key] = val.Value;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The initialize row.
        /// </summary>
        /// <param name="row">
        /// The row.
        /// </param>
        protected virtual void InitializeField(DataField row)
        {
            Assert.ArgumentNotNull(row, "row");

            Control container = new Control();
            FieldRowTemplate rowTemplate = new FieldRowTemplate(row);
            rowTemplate.InstantiateIn(container);

            // Validators are built only when the container is data bound, because the template's
            // values and controls exist only then.
            container.DataBinding += (s, e) => this.InitializeValidators(row, container);
            this.Controls.Add(container);
        }

        /// <summary>
        /// The initialize validators.
        /// </summary>
        /// <param name="row">
        /// The row.
        /// </param>
        /// <param name="container">
        /// The container.
        /// </param>
        protected void InitializeValidators([NotNull] DataField row, [NotNull] Control container)
        {
            Assert.ArgumentNotNull(row, "row");
            Assert.ArgumentNotNull(container, "container");

            ValidatorCollection validators = row is IValidatorContainer ? ((IValidatorContainer)row).Validators : new ValidatorCollection();
            if (!row.ReadOnly)
            {
                // Assumes a non-read-only row has an IBindableTemplate; any other template type
                // fails this cast.
                IOrderedDictionary values = ((IBindableTemplate)row.EditTemplate).ExtractValues(container);

                IEnumerable<BaseValidator> foundValidators = container.Controls.Flatten<BaseValidator>();
                string controlToValidate = null;

                foreach (BaseValidator validator in foundValidators)
                {
                    // Web Forms validators are removed from the tree and wrapped, so they run
                    // through this control's validator collection instead of on their own.
                    validator.Parent.Controls.Remove(validator);

                    // The first validator's target becomes the row's default associated control
                    // when none is set.
                    controlToValidate = controlToValidate ?? validator.ControlToValidate;
                    Control control = container.FindControl(validator.ControlToValidate);
                    // Rewritten to UniqueID so the target resolves from the page rather than from
                    // inside the container. An empty string means the target was not found.
                    validator.ControlToValidate = control != null ? control.UniqueID : string.Empty;

                    validators.Add(new WebFormValidator(validator, this.Page));
                }

                row.AssociatedControlId = row.AssociatedControlId ?? controlToValidate;

                // The first extracted key is taken as the field name; an empty template gives "".
                string fieldName = ((values.Keys.OfType<object>().FirstOrDefault()) ?? string.Empty).ToString();
                if (this.DataItem != null && row.EditTemplate is IBindableTemplate)
                {
                    // Looks in the container first, then across the page, so an associated control
                    // outside the row still resolves.
                    Control control = string.IsNullOrEmpty(row.AssociatedControlId) ? null : (container.FindControl(row.AssociatedControlId) ?? this.Page.FindControl(row.AssociatedControlId));
                    if (!string.IsNullOrEmpty(fieldName))
                    {
                        validators.AddRange(this.ValidationEngines.GetValidators<object>(this.DataItem, fieldName, control != null ? control.UniqueID : string.Empty));

                        foreach (IValidator validator in validators)
                        {
                            // Validators without their own target fall back to the associated
                            // control.
                            string controlToFindIdentifier = validator.ControlToValidate ?? (control != null ? control.UniqueID : string.Empty);
                            validator.ControlToValidate = controlToFindIdentifier;
                            validator.DisplayName = !string.IsNullOrEmpty(row.Title) ? row.Title : fieldName;

                            if (!string.IsNullOrEmpty(validator.ControlToValidate))
                            {
                                IValidator activeValidator = validator;
                                // Metadata is applied at PreRender, after the control tree is
                                // final; without an associated control, at the page's PreRender.
                                // The captured copy keeps each handler bound to its own validator.
                                (control ?? (Control)this.Page).PreRender += (o, e) => ValidateHelper.ApplyValidationMetadata(this.Page.FindControlByAnyId(controlToFindIdentifier) ?? control, activeValidator);
                            }
                        }
                    }
                }

                if (validators.Count > 0)
                {
                    // For example, a field named "Address.Zip code" is stored under
                    // "Address_Zip_code".
                    this.validatorCollection.Add(fieldName.Replace(".", "_").Replace(' ', '_'), validators);
                }
            }
        }

        /// <summary>
        /// Raises the Deleted event.
        /// </summary>
        /// <param name="e">
        /// The e.
        /// </param>
        protected virtual void OnDeleted(FieldEditorDeletedEventArgs e)
        {
            EventHandler<FieldEditorDeletedEventArgs> handler = (EventHandler<FieldEditorDeletedEventArgs>)this.Events[eventDeleted];
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Raises the Deleting event.
        /// </summary>
        /// <param name="e">
        /// The e.
        /// </param>
        /// <exception cref="HttpException">Throws if deleting event hadn't handled</exception>
        protected virtual void OnDeleting(FieldEditorDeletingEventArgs e)
        {
            EventHandler<FieldEditorDeletingEventArgs> handler = (EventHandler<FieldEditorDeletingEventArgs>)this.Events[eventDeleting];
            if (handler != null)
            {
                handler(this, e);
            }

            // Without a DataSourceID, the Deleting handler must cancel after doing the delete
            // itself; otherwise this throws.
            if (!this.IsBoundUsingDataSourceID && !e.Cancel)
            {
                throw new HttpException("Unhanded deleting event");
            }
        }

        /// <summary>
        /// Raises the Init event.
        /// </summary>
        /// <param name="e">
        /// An <see cref="T:System.EventArgs"/> that contains the event data.
        /// </param>
        protected override void OnInit(System.EventArgs e)
        {
            base.OnInit(e);
            // Forces a bind on every request, so children exist before postback data is handled.
            this.RequiresDataBinding = true;
            if (this.Page != null && this.Page.IsPostBack)
            {
                // On postback, the bind is moved to InitComplete so children and validators exist
                // before view state and posted values load.
                this.Page.InitComplete += this.OnPageInitComplete;
            }
        }

        /// <summary>
        /// The on inserted.
        /// </summary>
        /// <param name="e">
        /// The e.
        /// </param>
        protected virtual void OnInserted(FieldEditorInsertedEventArgs e)
        {
            EventHandler<FieldEditorInsertedEventArgs> handler = (EventHandler<FieldEditorInsertedEventArgs>)this.Events[eventInserted];
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// The on inserting.
        /// </summary>
        /// <param name="e">
        /// The e.
        /// </param>
        /// <exception cref="HttpException">Throws if inserting event hadn't handled</exception>
        protected virtual void OnInserting(FieldEditorInsertingEventArgs e)
        {
            EventHandler<FieldEditorInsertingEventArgs> handler = (EventHandler<FieldEditorInsertingEventArgs>)this.Events[eventInserting];
            if (handler != null)
            {
                handler(this, e);
            }

            // Without a DataSourceID, an Inserting handler must cancel; otherwise this throws.
            if (!this.IsBoundUsingDataSourceID && !e.Cancel)
            {
                throw new HttpException("Unhanded inserting event");
            }
        }

        /// <summary>
        /// The on pre render.
        /// </summary>
        /// <param name="e">
        /// The e.
        /// </param>
        protected override void OnPreRender(System.EventArgs e)
        {
            base.OnPreRender(e);

            this.EnableClientValidation();

            if (this.Width.IsLimited())
            {
                this.AddClass("layout-column");
            }

            ScriptManager manager = System.Web.UI.ScriptManager.GetCurrent(this.Page);
            // Assumes a ScriptManager is on the page; the call fails if none is found.
            manager.RegisterValidationScripts(this);
        }

        /// <summary>
        /// Raises the Updated event.
        /// </summary>
        /// <param name="e">
        /// The e.
        /// </param>
        protected virtual void OnUpdated(FieldEditorUpdatedEventArgs e)
        {
            EventHandler<FieldEditorUpdatedEventArgs> handler = (EventHandler<FieldEditorUpdatedEventArgs>)this.Events[eventUpdated];
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Raises the Updating event.
        /// </summary>
        /// <param name="e">
        /// The e.
        /// </param>
        /// <exception cref="HttpException">Throws if updating event hadn't handled</exception>
        protected virtual void OnUpdating(FieldEditorUpdatingEventArgs e)
        {
            EventHandler<FieldEditorUpdatingEventArgs> handler = (EventHandler<FieldEditorUpdatingEventArgs>)this.Events[eventUpdating];
            if (handler != null)
            {
                handler(this, e);
            }

            // Without a DataSourceID, an Updating handler must cancel; otherwise this throws.
            if (!this.IsBoundUsingDataSourceID && !e.Cancel)
            {
                throw new HttpException("Unhanded updating event");
            }
        }

        /// <summary>
        /// The perform data binding.
        /// </summary>
        /// <param name="data">
        /// The data.
        /// </param>
        protected override void PerformDataBinding(IEnumerable data)
        {
            // The snapshot is reset before binding so a failed or sourceless bind leaves no stale
            // values behind.
            BoundFieldValues.Clear();
            base.PerformDataBinding(data);
            if (this.IsBoundUsingDataSourceID || (this.DataSource != null))
            {
                // Taken after child binding so it holds the values as shown, which IsChanged
                // compares against.
                this.ExtractRowValues(this.BoundFieldValues, false);
            }
        }

        /// <summary>
        /// The handle delete callback.
        /// </summary>
        /// <param name="affectedRows">
        /// The affected rows.
        /// </param>
        /// <param name="ex">
        /// The ex.
        /// </param>
        /// <param name="keys">
        /// The keys.
        /// </param>
        /// <param name="oldValues">
        /// The old values.
        /// </param>
        /// <returns>
        /// The handle delete callback.
        /// </returns>
        protected virtual bool HandleDeleteCallback(int affectedRows, Exception ex, IOrderedDictionary keys, IOrderedDictionary oldValues)
        {
            FieldEditorDeletedEventArgs e = new FieldEditorDeletedEventArgs(affectedRows, ex);
            oldValues.CopyTo(e.OldValues);
            keys.CopyTo(e.Keys);

            this.OnDeleted(e);
            // A missing exception counts as handled. The return value tells the view whether to
            // rethrow.
            var exceptionHandled = ex == null || e.ExceptionHandled;

            // The record is rebound only on success or handled failure, which also resets
            // IsChanged.
            if (exceptionHandled)
            {
                this.RequiresDataBinding = true;
                this.EnsureDataBound();
            }

            return exceptionHandled;
        }

        /// <summary>
        /// The handle insert callback.
        /// </summary>
        /// <param name="affectedRows">
        /// The affected rows.
        /// </param>
        /// <param name="ex">
        /// The e.
        /// </param>
        /// <param name="values">
        /// The oldValues.
        /// </param>
        /// <returns>
        /// The s.
        /// </returns>
        protected virtual bool HandleInsertCallback(int affectedRows, Exception ex, IOrderedDictionary values)
        {
            FieldEditorInsertedEventArgs e = new FieldEditorInsertedEventArgs(affectedRows, ex);
            values.CopyTo(e.Values);

            this.OnInserted(e);
            var exceptionHandled = ex == null || e.ExceptionHandled;

            if (exceptionHandled)
            {
                this.RequiresDataBinding = true;
                this.EnsureDataBound();
            }

            return exceptionHandled;
        }

        /// <summary>
        /// The handle update callback.
        /// </summary>
        /// <param name="affectedRows">
        /// The affected rows.
        /// </param>
        /// <param name="ex">
        /// The ex.
        /// </param>
        /// <param name="keys">
        /// The keys.
        /// </param>
        /// <param name="oldValues">
        /// The old values.
        /// </param>
        /// <param name="newValues">
        /// The new Values.
        /// </param>
        /// <returns>
        /// The handle update callback.
        /// </returns>
        protected virtual bool HandleUpdateCallback(int affectedRows, Exception ex, IOrderedDictionary keys, IOrderedDictionary oldValues, IOrderedDictionary newValues)
        {
            FieldEditorUpdatedEventArgs e = new FieldEditorUpdatedEventArgs(affectedRows, ex);

            oldValues.CopyTo(e.OldValues);
            newValues.CopyTo(e.NewValues);
            keys.CopyTo(e.Keys);

            this.OnUpdated(e);
            var exceptionHandled = ex == null || e.ExceptionHandled;
            if (exceptionHandled)
            {
                this.RequiresDataBinding = true;
                this.EnsureDataBound();
            }

            return exceptionHandled;
        }
        #endregion

        /// <summary>
        /// The enable client validation.
        /// </summary>
        private void EnableClientValidation()
        {
            // The group may name a control, whose client ID is then used. Otherwise the raw group
            // string is sent, and it is omitted when empty.
            Control validationGroup = this.Page.FindControlByAnyId(this.ValidationGroup);

            ScriptBuilder builder = new ScriptBuilder().Selector("#{0}", this.ClientID).Method("validate")
                                                      .Option("group", validationGroup != null ? validationGroup.ClientID : this.ValidationGroup, v => !string.IsNullOrEmpty(v))
                                                      .Option("submit", this.Page.IsPostBack && this.validated, v => v, false);
            ScriptManager manager = System.Web.UI.ScriptManager.GetCurrent(this.Page);
            manager.RegisterStartupScript(builder.ToString(), this);
        }

        /// <summary>
        /// The on page init complete.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void OnPageInitComplete(object sender, EventArgs e)
        {
            // Rebinds on postback at InitComplete, as scheduled in OnInit.
            this.RequiresDataBinding = true;
            this.EnsureDataBound();
        }
        #endregion
    }
}

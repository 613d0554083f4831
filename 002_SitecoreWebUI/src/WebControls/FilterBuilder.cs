namespace Sitecore.Web.UI.WebControls
{
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    using ComponentModel;
    using Utils;

    using Sitecore.Diagnostics;
    using Sitecore.Globalization;
    using Sitecore.Serialization;
    using Sitecore.StringExtensions;
    using Sitecore.Web.Personalization;
    using Sitecore.Web.UI.WebControls.Extensions;
    using Controls.Filter;

    using MoreLinq;

    using ScriptBuilder = Sitecore.Web.UI.ScriptBuilder;

    /// <summary>
    /// The filter builder.
    /// </summary>
    [ParseChildren(true)]
    [PersistChildren(false)]
    [Designer(typeof(ComplexControlDesigner))]
    public class FilterBuilder : WebControl, IPostBackEventHandler, INamingContainer
    {
        #region Fields

        /// <summary>
        /// The event changed.
        /// </summary>
        [NotNull]
        private static readonly object eventChanged;

        /// <summary>
        /// One key object, shared by all instances, under which Changed handlers are stored in
        /// Events.
        /// </summary>
        static FilterBuilder()
        {
            eventChanged = new object();
        }

        /// <summary>
        /// The filter rules.
        /// </summary>
        [NotNull]
        private readonly HiddenInput filterRules;

        /// <summary>
        /// The fields.
        /// </summary>
        [CanBeNull]
        private FilterFieldCollection fields;

        /// <summary>
        /// The operators.
        /// </summary>
        [CanBeNull]
        private OperatorCollection operators;

        /// <summary>
        /// The predicate.
        /// </summary>
        [CanBeNull]
        private Predicate predicate;

        /// <summary>
        /// The enable searching.
        /// </summary>
        private bool enableSearching;

        /// <summary>
        /// The enable filtering.
        /// </summary>
        private bool enableFiltering;

        /// <summary>
        /// The filters button.
        /// </summary>
        [NotNull]
        private FilterButton filtersButton;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FilterBuilder"/> class.
        /// </summary>
        public FilterBuilder()
            : base(HtmlTextWriterTag.Div)
        {
            // Render overwrites Enabled and Visible from EnableFiltering whenever the script is
            // emitted, so only Text set here reliably reaches the client.
            this.filtersButton = new FilterButton
                                     {
                                        Enabled = true,
                                        Text = Translate.Text("Filters"),
                                        Visible = true,
                                     };

            // Carries the filter JSON posted by the client. It is added to Controls in OnInit.
            this.filterRules = new HiddenInput();             

            this.EnableFiltering = false;
        }

        #endregion

        #region Public Events

        /// <summary>
        /// Raises the <see cref="Changed" />.
        /// </summary>
        public event EventHandler<FilterPredicateChangedEventArgs> Changed
        {
            add
            {
                this.Events.AddHandler(eventChanged, value);
            }

            remove
            {
                this.Events.RemoveHandler(eventChanged, value);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the predicate type.
        /// </summary>
        /// <value>The predicate type.</value>
        [DefaultValue(null), TypeConverter(typeof(System.Configuration.TypeNameConverter)), Category("Data"), Themeable(false)]
        public Type PredicateSerializer { get; set; }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <value>The value.</value>
        public string Value
        {
            get
            {
                // PredicateSerializer must be set to a type implementing IPredicateSerializer,
                // e.g. FastQueryPredicateSerializer. A new instance is created on every read.
                Assert.ArgumentNotNull(this.PredicateSerializer, "IPredicateSerializer must be defined");
                Assert.IsTrue(
                    typeof(IPredicateSerializer).IsAssignableFrom(this.PredicateSerializer), 
                    "PredicateSerializer must implement {0}".FormatWith(typeof(IPredicateSerializer).FullName));

                var serializer = ReflectionUtil.CreateObject<IPredicateSerializer>(this.PredicateSerializer, true);

                return serializer.Serialize(this.Predicate);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether enable filtering.
        /// </summary>
        /// <value>The enable filtering.</value>
        [Category("Behavior"), DefaultValue(false), Themeable(false)]
        public bool EnableFiltering
        {
            get
            {
                return this.enableFiltering;
            }

            set
            {
                this.enableFiltering = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether enable searching.
        /// </summary>
        /// <value>The enable searching.</value>
        [Category("Behavior"), DefaultValue(false), Themeable(false)]
        public bool EnableSearching
        {
            get
            {
                return this.enableSearching;
            }

            set
            {
                this.enableSearching = value;
            }
        }

        /// <summary>
        /// Gets the fields.
        /// </summary>
        /// <value>The fields.</value>
        [PersistenceMode(PersistenceMode.InnerProperty), DefaultValue(null), MergableProperty(false)]
        public FilterFieldCollection Fields
        {
            get
            {
                return this.fields ?? (this.fields = new FilterFieldCollection());
            }
        }

        /// <summary>
        /// Gets the operators.
        /// </summary>
        /// <value>The operators.</value>
        [PersistenceMode(PersistenceMode.InnerProperty), DefaultValue(null), MergableProperty(false)]
        public OperatorCollection Operators
        {
            [NotNull]
            get
            {
                return this.operators ?? (this.operators = new OperatorCollection());
            }
        }

        /// <summary>
        /// Gets or sets the predicate.
        /// </summary>
        /// <value>The predicate.</value>
        [NotNull]
        public Predicate Predicate
        {
            get
            {
                // Never null: when no predicate is set, the shared Predicate.Empty is returned,
                // and its Terms cannot be set.
                return this.predicate ?? Predicate.Empty;
            }

            set
            {
                // Null is rejected. Predicate.Empty is the value that means no filter.
                Assert.ArgumentNotNull(value, "value");

                this.predicate = value;
            }
        }

        /// <summary>
        /// Gets the filters button.
        /// </summary>
        /// <value>The filters button.</value>
        [NotNull]
        public FilterButton FiltersButton
        {
            get
            {
                return this.filtersButton;
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// When implemented by a class, enables a server control to process an event raised when a form is posted to the server.
        /// </summary>
        /// <param name="eventArgument">A <see cref="T:System.String"/> that represents an optional event argument to be passed to the event handler.</param>
        public void RaisePostBackEvent(string eventArgument)
        {
            // Commands: "change" raises Changed and sends nothing back. "save:<index>:<title>" and
            // "remove:<index>" update the saved filters and answer with an empty string. An empty
            // argument answers with columns, operators and saved filters.
            object result = string.Empty;

            if (eventArgument == "change")
            {
                this.OnFilterChanged(new FilterPredicateChangedEventArgs(this.Predicate));
                return;
            }

            if (!string.IsNullOrEmpty(eventArgument))
            {
                // The limit of three lets the title contain colons: "save:0:a:b" gives title
                // "a:b". Empty parts are removed, so "save:0:" yields two parts and saves nothing.
                var parts = eventArgument.Split(new[] { ':' }, 3, StringSplitOptions.RemoveEmptyEntries);
                int index;

                if (parts.Length > 1 && Int32.TryParse(parts[1], out index))
                {
                    if (parts[0] == "save" && parts.Length > 2)
                    {
                        // Index 0 adds a new filter; n > 0 overwrites the n-th shown filter,
                        // counting from one.
                        this.SaveFilter(index, parts[2]);
                    }
                    else if (parts[0] == "remove")
                    {
                        // Unlike save, this index counts from zero among the shown filters.
                        this.RemoveFilter(index);
                    }
                }
            }
            else
            {
                result = this.ReadFilters();
            }

            // Every command except "change" ends here, including unrecognised ones, which answer
            // with an empty string.
            this.Page.Response.SendJson(JsonConvert.ToJson(result));
        }

        /// <summary>
        /// Raises the <see cref="Changed" /> event.
        /// </summary>
        /// <param name="e">
        /// The <see cref="FilterPredicateChangedEventArgs" /> instance containing the event data.
        /// </param>
        protected void OnFilterChanged([NotNull] FilterPredicateChangedEventArgs e)
        {
            Assert.ArgumentNotNull(e, "e");

            var eventHandler = (EventHandler<FilterPredicateChangedEventArgs>)this.Events[eventChanged];

            if (eventHandler != null)
            {
                eventHandler(this, e);
            }
        }

        /// <summary>
        /// This member overrides <see cref="M:System.Web.UI.Control.AddAttributesToRender(System.Web.UI.HtmlTextWriter)"/>.
        /// </summary>
        /// <param name="writer">
        /// An <see cref="T:System.Web.UI.HtmlTextWriter"/> that represents the output stream to render HTML content on the client.
        /// </param>
        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            Assert.ArgumentNotNull(writer, "writer");

            // The base writes an id only when ID is set. This adds one when the script will select
            // the element by "#ClientID".
            if (this.ID == null && this.IsReturnScript())
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Id, this.ClientID);
            }

            base.AddAttributesToRender(writer);
        }

        /// <summary>
        /// This member overrides <see cref="M:System.Web.UI.Control.OnInit(System.EventArgs)"/>.
        /// </summary>
        /// <param name="e">
        /// An <see cref="T:System.EventArgs"/> that contains the event data.
        /// </param>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // The child sits inside this naming container, so its posted name is scoped to this
            // control.
            this.Controls.Add(this.filterRules);
            this.filterRules.ID = "filter";

            if (this.Page != null)
            {
                ScriptManagerExtensions.Initialize(this.Page);
                ScriptManager.GetCurrent(this.Page).RegisterNetajaxScriptBlock(this);
            }
        }

        /// <summary>
        /// This member overrides <see cref="M:System.Web.UI.Control.OnLoad(System.EventArgs)"/>.
        /// </summary>
        /// <param name="e">
        /// An <see cref="T:System.EventArgs"/> that contains the event data.
        /// </param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Runs in Load, after the posted value is loaded into filterRules, so Value and
            // Changed handlers see the posted predicate.
            if (this.Page != null && this.Page.IsPostBack)
            {
                this.SetPredicate();
            }
        }

        /// <summary>
        /// This member overrides <see cref="M:System.Web.UI.Control.OnPreRender(System.EventArgs)"/>.
        /// </summary>
        /// <param name="e">
        /// An <see cref="T:System.EventArgs"/> that contains the event data.
        /// </param>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            // Scripts are registered only under the same condition that Render uses to emit the
            // startup script.
            if (this.IsReturnScript())
            {
                ScriptManager.GetCurrent(this.Page).RegisterFilterScripts(this);
            }
        }

        /// <summary>
        /// Reads the filters.
        /// </summary>
        /// <returns>The filter.</returns>
        protected object ReadFilters()
        {
            return new
                       {
                           columns = this.Fields.Compact(),
                           operators = this.Operators,
                           predicates = this.GetUserPredicates()
                       };
        }

        /// <summary>
        /// This member overrides <see cref="M:System.Web.UI.WebControls.WebControl.Render(System.Web.UI.HtmlTextWriter)"/>.
        /// </summary>
        /// <param name="writer">
        /// An <see cref="T:System.Web.UI.HtmlTextWriter"/> that represents the output stream to render HTML content on the client.
        /// </param>
        protected override void Render(HtmlTextWriter writer)
        {
            Assert.ArgumentNotNull(writer, "writer");

            base.Render(writer);

            // No script is emitted when output goes to TextWriter.Null.
            if (writer.InnerWriter != TextWriter.Null && this.IsReturnScript())
            {
                // The button follows EnableFiltering here, whatever was set on FiltersButton
                // earlier.
                this.filtersButton.Enabled = this.enableFiltering;
                this.filtersButton.Visible = this.enableFiltering;

                var script = new ScriptBuilder()
                            .Selector("#{0}", this.ClientID)
                            .Method("filterbuilder")
                            .Option("name", this.UniqueID);

                // "filter" is on only when fields exist, matching IsReturnScript.
                var scriptBuilder = script
                            .Option("filter", EnableFiltering && this.Fields.Count > 0, v => v)
                            .Option("search", EnableSearching, v => v)
                            .Option("dateFormat", Specialized.DateFormatUtil.ClientDateFormat())
                            .Option("buttonFilters", JsonConvert.ToJson(this.FiltersButton), null, true)
                            .Option("texts", 
                                    JsonConvert.ToJson(
                                        new
                                            {
                                                CustomFilter = Translate.Text("Custom Filter"),
                                                SearchInList = Translate.Text("Search in list"),
                                                FiltersButtonText = this.FiltersButton.Text,
                                                CustomizeFilters = Translate.Text("Customize Filters"),
                                                FilterNameEntered = Translate.Text("Please enter the filter name"),
                                                FilterCriteria = Translate.Text("Filter Criteria"),
                                                SavedFilters = Translate.Text("Saved Filters"),
                                                SaveFilter = Translate.Text("Save filter"),
                                                Delete = Translate.Text("Delete"),
                                                Cancel = Translate.Text("Cancel"),
                                                ConfirmDeletion = Translate.Text("Are you sure you want to delete this customized filter?"),
                                                Save = Translate.Text("Save"),
                                                And = Translate.Text("And").ToLower(),
                                                Or = Translate.Text("Or").ToLower()
                                            }), 
                                            null,
                                            true);

                ScriptManagerExtensions.RegisterStartupScript(
                    ScriptManager.GetCurrent(this.Page).RegisterFilterScripts(this), 
                    scriptBuilder.ToString(), 
                    this);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gets the user predicates.
        /// </summary>
        /// <param name="userPredicates">The user predicates.</param>
        /// <returns>The user predicates.</returns>
        private UserPredicateCollection GetUserPredicates(UserPredicateCollection userPredicates = null)
        {
            var result = new UserPredicateCollection();
            // Saved filters are stored per control under ID + "predicates". Entries with a null
            // Predicate are left out, and save and remove indexes count only the entries kept.
            var predicates = userPredicates ?? UserPredicateCollection.Parse(PersonalizationManager.Get(this.ID + "predicates"));

            foreach (var predicate in predicates)
            {
                if (predicate.Predicate != null)
                {
                    result.Add(predicate);
                }
            }

            return result;
        }

        /// <summary>
        /// Sets the predicate.
        /// </summary>
        private void SetPredicate()
        {
            // Expected form: a prefix, "¬", then the predicate JSON. The limit of 2 keeps any
            // later "¬" inside the JSON. Without "¬", the value is used only when it starts as an
            // array whose first term is an object with "name".
            if (!string.IsNullOrEmpty(this.filterRules.Value))
            {
                var filterData = this.filterRules.Value.Split(new[] { "¬" }, 2, StringSplitOptions.None);
                if (filterData.Length > 1)
                {
                    this.SetPredicate(filterData[1]);
                }
                else if (filterData.Length == 1 && filterData[0].StartsWith("[{\"name"))
                {
                    this.SetPredicate(filterData[0]);
                }
            }
        }

        /// <summary>
        /// Sets the predicate.
        /// </summary>
        /// <param name="predicate">The predicate.</param>
        private void SetPredicate([NotNull] string predicate)
        {
            var pr = JsonConvert.ParseJson<Predicate>(predicate, false);
            // When parsing yields null, the current predicate is kept.
            if (pr != null)
            {
                this.Predicate = pr;
                // A "*" argument is expanded to all fields, using Title when Name is null.
                this.Predicate.ReplaceWildcard(this.Fields.Select(f => f.Name ?? f.Title));
            }
        }

        /// <summary>
        /// Determines whether this instance is return script.
        /// </summary>
        /// <returns>
        /// The <see cref="bool" />.
        /// </returns>
        private bool IsReturnScript()
        {
            // && binds tighter than ||: (fields present and filtering enabled) or searching
            // enabled.
            return this.Fields.Count > 0 && this.EnableFiltering
                   || this.EnableSearching;
        }

        /// <summary>
        /// Removes the filter.
        /// </summary>
        /// <param name="index">The index.</param>
        private void RemoveFilter(int index)
        {
            var predicates = UserPredicateCollection.Parse(PersonalizationManager.Get(this.ID + "predicates"));
            // The index is the one shown, among the filters that have a predicate.
            var shown = this.GetUserPredicates(predicates);
            // An index out of range removes nothing, but the list is still written back.
            if (shown.Count() > index)
            {
                // shown holds the same instances as predicates, so this removes the chosen entry
                // from the stored list.
                predicates.Remove(shown.ElementAt(index));
            }

            PersonalizationManager.Set(this.ID + "predicates", JsonConvert.ToJson(predicates));
        }

        /// <summary>
        /// Saves the filter.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="title">The title.</param>
        private void SaveFilter(int index, [NotNull] string title)
        {
            Assert.ArgumentNotNullOrEmpty(title, "title");

            // Saves the predicate loaded from the post in Load.
            var newPredicate = new UserPredicate(title, this.Predicate);
            var predicates = UserPredicateCollection.Parse(PersonalizationManager.Get(this.ID + "predicates"));
            UserPredicate predicate;

            if (index != 0)
            {
                // ElementAt throws when index exceeds the number of shown filters.
                predicate = this.GetUserPredicates(predicates).ElementAt(index - 1);
                predicate.Title = newPredicate.Title;
                predicate.Predicate = newPredicate.Predicate;
            }
            else
            {
                predicate = newPredicate;
                predicates.Add(predicate);
            }

            // The whole list is rewritten on every save.
            PersonalizationManager.Set(this.ID + "predicates", JsonConvert.ToJson(predicates));
        }

        #endregion
    }
}

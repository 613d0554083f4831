namespace Sitecore.Web.UI.WebControls
{
    using Serialization;

    using Sitecore.Configuration;
    using Sitecore.Data;
    using Sitecore.Data.Items;
    using Sitecore.Diagnostics;

    /// <summary>
    /// The sitecore predicate serializer.
    /// </summary>
    public abstract class SitecorePredicateSerializer : IPredicateSerializer
    {
        #region Static

        /// <summary>
        /// The operation root id.
        /// </summary>
        [NotNull]
        private static readonly ID OperationsRootId = new ID("{DA16EC80-C882-4469-8D4F-F1FE1688EEAB}");

        #endregion Static

        #region Fields

        /// <summary>
        /// The root item.
        /// </summary>
        [CanBeNull]
        private Item root;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the operators root item.
        /// </summary>
        /// <value>The operatiors root item.</value>
        [NotNull]
        public virtual Item OperatorsRoot
        {
            get
            {
                // Loaded lazily from the master database. If GetItem returns null, nothing is
                // cached, the lookup repeats on each read, and Polish leaves operators unchanged.
                return this.root ?? (this.root = Factory.GetDatabase("master").GetItem(OperationsRootId));
            }

            set
            {
                Assert.ArgumentNotNull(value, "value");

                this.root = value;
            }
        }

        /// <summary>
        /// Gets the lang type.
        /// </summary>
        /// <value>The lang type.</value>
        [NotNull]
        public abstract string LangType { get; }

        #endregion

        #region Public methods

        /// <summary>
        /// Serialize a predicate.
        /// </summary>
        /// <param name="predicate">
        /// The predicate.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        [NotNull]
        public string Serialize([NotNull] Predicate predicate)
        {
            Assert.ArgumentNotNull(predicate, "predicate");

            // The JSON round trip builds a separate object graph. Polish replaces terms and
            // operators in place, so this keeps the caller's predicate, such as
            // FilterBuilder.Predicate, unchanged. Predicate.Empty comes back as a predicate with
            // no terms.
            var pr = JsonConvert.ParseJson<Predicate>(Sitecore.Serialization.JsonConvert.ToJson(predicate), false);

            Polish(pr);

            return new BooleanExpressionBuilder("and", "or").Serialize(pr);
        }

        /// <summary>
        /// Polishes the specified predicate.
        /// </summary>
        /// <param name="predicate">
        /// The predicate.
        /// </param>
        protected virtual void Polish([NotNull] Predicate predicate)
        {
            Assert.ArgumentNotNull(predicate, "predicate");

            if (predicate.Terms != null)
            {
                for (var index = 0; index < predicate.Terms.Length; index++)
                {
                    var term = predicate.Terms[index];

                    // Nested predicates are polished in place. Arguments are replaced by whatever
                    // Polish(Argument) returns, which a subclass may turn into a Predicate.
                    if (term.Type == TermType.Predicate)
                    {
                        Polish((Predicate)term);
                    }

                    if (term.Type == TermType.Argument)
                    {
                        predicate.Terms[index] = Polish((Argument)term);
                    }
                }
            }
        }

        /// <summary>
        /// Polishes the specified argument.
        /// </summary>
        /// <param name="argument">
        /// The argument.
        /// </param>
        /// <returns>The <see cref="ITerm"/>.</returns>
        [NotNull]
        protected virtual ITerm Polish([NotNull] Argument argument)
        {
            Assert.ArgumentNotNull(argument, "argument");

            if (this.OperatorsRoot != null)
            {
                // The operator item is the child whose name equals the argument's operator.
                var item = OperatorsRoot.Children[argument.Operator];

                if (item != null && !string.IsNullOrEmpty(this.LangType))
                {
                    // The LangType field holds this language's operator text. When it is empty,
                    // the original operator is kept.
                    argument.Operator = string.IsNullOrEmpty(item[this.LangType])
                        ? argument.Operator
                        : item[this.LangType];
                }
            }

            return argument;
        }

        #endregion
    }
}

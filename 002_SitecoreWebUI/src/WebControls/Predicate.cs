namespace Sitecore.Web.UI.WebControls
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Newtonsoft.Json;

    using MoreLinq;
    using Serialization;

    /// <summary>
    /// Defines the Predicate type.
    /// </summary>
    [JsonConverter(typeof(PredicateJsonConverter))]
    public class Predicate : ITerm, IEnumerable<ITerm>
    {
        /// <summary>
        /// An empty predicate.
        /// </summary>
        [NotNull]
        public static readonly Predicate Empty;

        /// <summary>
        /// Initializes static members of the <see cref="Predicate"/> class.
        /// </summary>
        static Predicate()
        {
            // Empty rejects setting Terms, so the shared instance keeps null Terms.
            Empty = new EmptyPredicate();
        }

        #region Properties

        /// <summary>
        /// Gets the type of predicate.
        /// </summary>
        /// <value>The type of predicate.</value>
        public TermType Type
        {
            get
            {
                return TermType.Predicate;
            }
        }

        /// <summary>
        /// Gets or sets the terms.
        /// </summary>
        /// <value>The terms.</value>
        public virtual ITerm[] Terms { get; set; }
        
        #endregion

        /// <summary>
        /// Gets the enumerator.
        /// </summary>
        /// <returns>
        /// The <see cref="System.Collections.IEnumerator"/>.
        /// </returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            // Terms must be set before enumerating; Terms.GetEnumerator() is called on it
            // directly.
            return Terms.GetEnumerator();
        }

        /// <summary>
        /// Gets the enumerator.
        /// </summary>
        /// <returns>
        /// The <see cref="System.Collections.Generic.IEnumerator{T}"/>.
        /// </returns>
        public IEnumerator<ITerm> GetEnumerator()
        {
            return ((IEnumerable<ITerm>)Terms).GetEnumerator();
        }

        /// <summary>
        /// Replaces the wildcard.
        /// </summary>
        /// <param name="names">The names.</param>
        internal void ReplaceWildcard(IEnumerable<string> names)
        {
            // With no names, a "*" argument stays as it is.
            if (this.Terms != null && names != null && names.Count() > 0)
            {
                foreach (var term in Terms)
                {
                    if (term.Type == TermType.Predicate)
                    {
                        ((Predicate)term).ReplaceWildcard(names);
                    }
                    else if (term.Type == TermType.Argument)
                    {
                        var argument = (Argument)term;

                        // "*" stands for every field. It is replaced in place by a sub-predicate
                        // that ORs one copy per name: names a, b give [a, or, b]. Take(count - 1)
                        // drops the trailing or that SelectMany adds.
                        if (argument.Name == "*")
                        {
                            var index = Array.IndexOf(Terms, term);

                            // The copies share the same Values array as the original argument.
                            var terms =
                                names.Select(name => new Argument { Name = name, Operator = argument.Operator, Values = argument.Values })
                                    .SelectMany(a => new ITerm[] { a, new Clause { Value = ClauseType.Or } });

                            this.Terms[index] =
                                new Predicate { Terms = terms.Take(terms.Count() - 1).ToArray() };
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same converter, so Empty is written as "[]".
        /// </summary>
        [JsonConverter(typeof(PredicateJsonConverter))]
        private class EmptyPredicate : Predicate
        {
            #region Public properties

            /// <summary>
            /// Gets or sets the terms
            /// </summary>        
            public override ITerm[] Terms
            {
                get
                {
                    return base.Terms;
                }

                set
                {
                    // Keeps the shared Empty instance from ever getting terms.
                    throw new NotSupportedException();
                }
            }
            #endregion
        }
    }
}

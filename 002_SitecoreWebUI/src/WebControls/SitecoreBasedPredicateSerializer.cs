/*
 * Maps certain item-property filter names to Sitecore column references while translating
 * operators. For example, an argument named "displayname" becomes a nested predicate over
 * "__DisplayName" and "@name". The base class first rewrites each argument's operator to the
 * language-specific text stored on an operator item. This override then fans the argument out
 * across the mapped columns. The clause joining those columns comes from the same operator item's
 * "AllField" flag: when set, the columns are joined with and; otherwise with or.
 */
namespace Sitecore.Web.UI.WebControls
{
    using System.Collections.Generic;
    using System.Linq;

    using Sitecore.Data.Items;
    using Sitecore.Globalization;

    using MoreLinq;

    /// <summary>
    /// The sitecore based predicate serializer.
    /// </summary>
    public abstract class SitecoreBasedPredicateSerializer : SitecorePredicateSerializer
    {
        #region Static

        /// <summary>
        /// The item type column mapping.
        /// </summary>
        [NotNull]
        private static readonly Dictionary<string, string[]> itemTypeColumnMapping;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes static members of the <see cref="SitecoreBasedPredicateSerializer"/> class.
        /// </summary>
        static SitecoreBasedPredicateSerializer()
        {
            // Keys are lowercase because lookups lower the argument name first. Each value lists
            // the columns one argument expands into; a single-column entry still yields a
            // one-argument predicate.
            itemTypeColumnMapping =
                new Dictionary<string, string[]>
                    {
                        {
                            "name", new[] { "@name" }
                        },
                        {
                            "displayname", new[] { "__DisplayName", "@name" }
                        },
                        {
                            "id", new[] { "@id" }
                        }, 
                        {
                            "key", new[] { "@key" }
                        }, 
                        {
                            "templateid", new[] { "@templateid" }
                        }, 
                        {
                            "template.id", new[] { "@templateid" }
                        }, 
                        {
                            "templatename", new[] { "@templatename" }
                        }, 
                        {
                            "template.name", new[] { "@templatename" }
                        }, 
                        {
                            "template.key", new[] { "@templatekey" }
                        }, 
                        {
                            "masterid", new[] { "@masterid" }
                        }, 
                        {
                            "master.id", new[] { "@masterid" }
                        }, 
                        {
                            "parentid", new[] { "@parentid" }
                        }, 
                        {
                            "parent.id", new[] { "@parentid" }
                        }
                    };
        }

        #endregion

        #region Methods

        /// <summary>
        /// Polishes the specified argument.
        /// </summary>
        /// <param name="argument">
        /// The argument.
        /// </param>
        /// <returns>The <see cref="ITerm"/>.</returns>
        protected override ITerm Polish(Argument argument)
        {
            // Captured before base.Polish, which may overwrite argument.Operator with the
            // translated text. The clause lookup below needs the untranslated name to find the
            // operator item.
            var operatorName = argument.Operator;
            var polished = base.Polish(argument);

            if (itemTypeColumnMapping.ContainsKey(argument.Name.ToLower()))
            {

                var predicate = new Predicate();
                var typeColumns = itemTypeColumnMapping[argument.Name.ToLower()];
                // Each column gets a new argument that shares the translated operator and the same
                // Values array, followed by a clause. For "displayname" this gives __DisplayName,
                // clause, @name, clause; dropping the trailing clause leaves three terms.
                var terms =

                    typeColumns.Select(name => new Argument { Name = name, Operator = argument.Operator, Values = argument.Values })
                        .SelectMany(a => new ITerm[] { a, new Clause { Value = GetClauseForOperation(operatorName) } });

                // strip out last clause
                predicate.Terms = terms.Take(terms.Count() - 1).ToArray();

                // return predicate
                return predicate;
            }

            // else return default behaviour
            return polished;
        }

        /// <summary>
        /// Gets the clause for operation.
        /// </summary>
        /// <param name="operation">The operation.</param>
        /// <returns>
        /// The <see cref="ClauseType"/>.
        /// </returns>
        private ClauseType GetClauseForOperation([NotNull] string operation)
        {
            if (this.OperatorsRoot != null)
            {
                var item = OperatorsRoot.Children[operation];

                if (item != null && !string.IsNullOrEmpty(this.LangType))
                {
                    // A missing or unparseable AllField value reads as false, which gives or.
                    return MainUtil.GetBool(item["AllField"], false) ? ClauseType.And : ClauseType.Or;
                }
            }

            // Also reached when no child item matches the operator name or LangType is empty.
            return ClauseType.Or;
        }

        #endregion
    }
}

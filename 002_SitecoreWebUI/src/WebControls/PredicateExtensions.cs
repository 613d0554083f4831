namespace Sitecore.Web.UI.WebControls
{
    using System;

    using Sitecore.Diagnostics;

    /// <summary>
    /// The predicate extensions.
    /// </summary>
    public static class PredicateExtensions
    {
        /// <summary>
        /// The serialize.
        /// </summary>
        /// <param name="builder">
        /// The builder.
        /// </param>
        /// <param name="predicate">
        /// The predicate.
        /// </param>
        /// <param name="replaceParams">
        /// The replace Params.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public static string Serialize(
            [NotNull] this BooleanExpressionBuilder builder, [NotNull] Predicate predicate, Func<Argument, string, string> replaceParams = null)
        {
            Assert.ArgumentNotNull(builder, "builder");
            Assert.ArgumentNotNull(predicate, "predicate");

            // A predicate with no terms adds no group at all. The builder's current text is
            // returned unchanged.
            if (predicate.Terms != null && predicate.Terms.Length > 0)
            {
                builder.Start();

                // Each term's Type matches at most one handler, so the three calls work as a
                // dispatch. Nested predicates recurse into the same builder.
                foreach (var term in predicate.Terms)
                {
                    HandlePredicate(builder, term, replaceParams);
                    HandleClause(builder, term);
                    HandleArgument(builder, term, replaceParams);
                }

                builder.Close();
            }

            return builder.ToString();
        }

        /// <summary>
        /// The handle argument.
        /// </summary>
        /// <param name="builder">
        /// The builder.
        /// </param>
        /// <param name="term">
        /// The term.
        /// </param>
        /// <param name="replaceParams">
        /// The replace Params.
        /// </param>
        private static void HandleArgument(
            [NotNull] BooleanExpressionBuilder builder, [NotNull] ITerm term, Func<Argument, string, string> replaceParams = null)
        {
            if (term.Type == TermType.Argument)
            {
                var argument = (Argument)term;
                // When given, replaceParams supplies the operator template from the argument and
                // its name. A null template becomes empty.
                var operation = (replaceParams == null ? argument.Operator : replaceParams(argument, argument.Name)) ?? string.Empty;
                
                // Every occurrence of "field" becomes the name, and "values[i]" becomes the i-th
                // value. Template "field = 'values[0]'" with Name "title" and Values ["x"] gives
                // "title = 'x'".
                operation = operation.Replace("field", argument.Name ?? string.Empty);
                if (argument.Values != null)
                {
                    for (var i = 0; i < argument.Values.Length; i++)
                    {
                        operation = operation.Replace("values[" + i + @"]", argument.Values[i]);
                    }
                }

                builder.Expression(operation);
            }
        }

        /// <summary>
        /// The handle clause.
        /// </summary>
        /// <param name="builder">
        /// The builder.
        /// </param>
        /// <param name="term">
        /// The term.
        /// </param>
        private static void HandleClause([NotNull] BooleanExpressionBuilder builder, [NotNull] ITerm term)
        {
            if (term.Type == TermType.Clause)
            {
                // Any value other than And is written as or.
                if (((Clause)term).Value == ClauseType.And)
                {
                    builder.And();
                }
                else
                {
                    builder.Or();
                }
            }
        }

        /// <summary>
        /// The handle predicate.
        /// </summary>
        /// <param name="builder">
        /// The builder.
        /// </param>
        /// <param name="term">
        /// The term.
        /// </param>
        /// <param name="replaceParams">
        /// The replace Params.
        /// </param>
        private static void HandlePredicate(
            [NotNull] BooleanExpressionBuilder builder, [NotNull] ITerm term, Func<Argument, string, string> replaceParams = null)
        {
            if (term.Type == TermType.Predicate)
            {
                builder.Serialize((Predicate)term, replaceParams);
            }
        }
    }
}

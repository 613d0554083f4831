namespace Sitecore.Web.UI.WebControls
{
    using System;

    using Sitecore.Diagnostics;

    /// <summary>
    /// Defines the filter predicate argument.
    /// </summary>
    public class FilterPredicateChangedEventArgs : EventArgs
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FilterPredicateChangedEventArgs"/> class.
        /// </summary>
        /// <param name="predicate">The predicate.</param>
        public FilterPredicateChangedEventArgs([NotNull] Predicate predicate)
        {
            // Handlers always get a non-null predicate. FilterBuilder passes its Predicate
            // property, which falls back to Predicate.Empty.
            Assert.ArgumentNotNull(predicate, "predicate");
            this.Predicate = predicate;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the predicate.
        /// </summary>
        /// <value>
        /// The predicate.
        /// </value>
        public Predicate Predicate { get; private set; }

        #endregion
    }
}

namespace Sitecore.Web.UI.WebControls
{
    using System.Linq;

    /// <summary>
    /// Represents a set of operators.
    /// </summary>
    public class OperatorCollection : ItemCollection<Operator>
    {
        #region Public properties.

        /// <summary>
        /// Gets the operator in the collection with specified name.
        /// </summary>
        /// <param name="name">The operator name.</param>
        /// <returns>
        /// The operator with specified name.
        /// </returns>
        public override Operator this[string name]
        {
            [CanBeNull]
            get
            {
                // Exact, case-sensitive name match. The first entry wins when names repeat, and
                // the result is null when none match.
                return this.FirstOrDefault(o => o.Name == name);
            }
        }
        #endregion
    }
}

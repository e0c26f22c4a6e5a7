namespace Evmeto.SqlServer.Domain
{
    /// <summary>
    /// An abstraction over a type that builds string filters to be used
    /// in a where clause.
    /// </summary>
    public interface IFilterBuilder
    {
        /// <summary>
        /// Each method appends one comparison to the filter begun by IFilterCollection.Add(name),
        /// using the given value.
        /// </summary>
        void EqualTo(object value);

        void NotEqualTo(object value);

        /// <summary>
        /// Contains and NotContains take the same object value as the comparisons; how the value is
        /// matched is left to the implementation.
        /// </summary>
        void Contains(object value);

        void NotContains(object value);

        void GreaterThan(object value);

        void GreaterThanOrEqualTo(object value);

        void LessThan(object value);

        void LessThanOrEqualTo(object value);
    }
}

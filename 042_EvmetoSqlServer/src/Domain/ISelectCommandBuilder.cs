using System;

namespace Evmeto.SqlServer.Domain
{
    /// <summary>
    /// This represents a builder for building SELECT SQL queries against
    /// a SQL server database.
    /// </summary>
    public interface ISelectCommandBuilder : IDatabaseCommandBuilder
    {
        /// <summary>
        /// Order the results of the select statement by descending order.
        /// </summary>
        bool? Descending { get; set; }

        /// <summary>
        /// Specifies the number of rows to be returned after the offset in the query results set.
        /// </summary>
        int? FetchNext { get; set; }

        /// <summary>
        /// Specifies the number of rows to be skipped from the preceding query results set.
        /// </summary>
        int? Offset { get; set; }

        /// <summary>
        /// Specifies the order of the query results set. Multiple columns must be separated by comma.
        /// </summary>
        string OrderBy { get; set; }

        /// <summary>
        /// When Max_row_count is expressed as a percentage, the number of rows returned is rounded up
        /// to the next whole number.
        /// </summary>
        bool? Percent { get; set; }

        /// <summary>
        /// Specifies the number of rows to be returned from the query result set.
        /// </summary>
        int? Top { get; set; }

        /// <summary>
        /// When this is specific, additional rows that tie for the last place in the limited results set are returned.
        /// </summary>
        bool? WithTies { get; set; }

        /// <summary>
        /// This method allows to configure filter expression to be injected into the WHERE statement of
        /// the SELECT query.
        /// </summary>
        /// <param name="filters">
        /// The delegate or lambda function that configures the filter expression.
        /// </param>
        void ConfigureFilters(Action<IFilterCollection> filters);
    }
}

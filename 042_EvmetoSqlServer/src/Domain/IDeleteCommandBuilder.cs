using System;

namespace Evmeto.SqlServer.Domain
{
    /// <summary>
    /// This represents a builder for building DELETE SQL queries against
    /// a SQL server database.
    /// </summary>
    public interface IDeleteCommandBuilder : IDatabaseCommandBuilder
    {
        /// <summary>
        /// Specifies the number of rows to be deleted in the delete statement.
        /// </summary>
        int? Top { get; set; }

        /// <summary>
        /// When Max_row_count is expressed as a percentage, the number of rows returned is rounded up
        /// to the next whole number.
        /// </summary>
        bool? Percent { get; set; }

        /// <summary>
        /// This method allows to configure filter expression to be injected into the WHERE statement of
        /// the delete query.
        /// </summary>
        /// <param name="filters">
        /// The delegate or lambda function that configures the filter expression.
        /// </param>
        void ConfigureFilters(Action<IFilterCollection> filters);
    }
}

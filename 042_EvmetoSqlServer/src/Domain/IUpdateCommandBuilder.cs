using System;

namespace Evmeto.SqlServer.Domain
{
    /// <summary>
    /// This represents a builder for building UPDATE SQL queries against
    /// a SQL server database.
    /// </summary>
    public interface IUpdateCommandBuilder : IDatabaseCommandBuilder
    {
        /// <summary>
        /// Specifies the number of rows to be returned from the query result set.
        /// </summary>
        /// <remarks>
        /// When Max_row_count is expressed as a percentage, the number of rows returned is rounded up
        /// to the next whole number.
        /// </remarks>
        int? Top { get; set; }

        /// <summary>
        /// When Max_row_count is expressed as a percentage, the number of rows returned is rounded up
        /// to the next whole number.
        /// </summary>
        bool? Percent { get; set; }

        /// <summary>
        /// This method allow to configure the columns in the table to be updated and their new values to which they should be
        /// set respectively.
        /// </summary>
        /// <param name="configureDelegate">
        /// the configuration delegate to configure the update command 
        /// </param>
        void ConfigureValues(Action<IValueCollection> configureDelegate);

        /// <summary>
        /// This method allows to configure filter expression to be injected into the WHERE statement of
        /// the update query.
        /// </summary>
        /// <param name="configureDelegate">
        /// The delegate or lambda function that configures the filter expression.
        /// </param>
        void ConfigureFilters(Action<IFilterCollection> configureDelegate);
    }
}

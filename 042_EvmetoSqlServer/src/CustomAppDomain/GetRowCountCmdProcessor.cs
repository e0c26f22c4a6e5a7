namespace Evmeto.SqlServer.CustomAppDomain
{
    using System;
    using System.Collections.Generic;
    using Evmeto.IntegrationModule.Common;
    using Evmeto.SqlServer.Domain;

    /// <summary>
    /// A command processor to get table row count.
    /// </summary>
    public class GetRowCountCmdProcessor : CommandProcessorBase
    {
        private FilterDescriptor[] _filters;
        private bool _distinct;
        private string _columnName;
        private string _groupBy;
        private string _tableName;

        /// <summary>
        /// Set database and connection properties.
        /// </summary>
        /// <param name="databaseSettings">settings for a database.</param>
        /// <param name="commandTimeout">command timeout.</param>
        /// <returns>the fluent command processor instance.</returns>
        public GetRowCountCmdProcessor WithDatabaseSettings(DatabaseSettings databaseSettings, int commandTimeout)
        {
            this.CreateFluentDatabase(databaseSettings);
            this.CommandTimeout = commandTimeout;
            return this;
        }

        /// <summary>
        /// Set filters to constrain query results.
        /// </summary>
        /// <param name="filters">array of columnName, value to filter on.</param>
        /// <returns>the fluent command processor instance.</returns>
        public GetRowCountCmdProcessor WithFilters(FilterDescriptor[] filters)
        {
            this._filters = filters;
            return this;
        }

        /// <summary>
        /// Set distinct.
        /// </summary>
        /// <param name="distinct">predicate used to determine DISTINCT NOT NULL rows.</param>
        /// <returns>the fluent command processor instance.</returns>
        public GetRowCountCmdProcessor WithDistinct(bool distinct)
        {
            this._distinct = distinct;
            return this;
        }

        /// <summary>
        /// Set column name.
        /// </summary>
        /// <param name="columnName">column or expression to count.</param>
        /// <returns>the fluent command processor instance.</returns>
        public GetRowCountCmdProcessor WithColumnName(string columnName)
        {
            this._columnName = columnName;
            return this;
        }

        /// <summary>
        /// Set group by.
        /// </summary>
        /// <param name="groupBy">a group by predicate.</param>
        /// <returns>the fluent command processor instance.</returns>
        public GetRowCountCmdProcessor WithGroupBy(string groupBy)
        {
            this._groupBy = groupBy;
            return this;
        }

        /// <summary>
        /// Set table name.
        /// </summary>
        /// <param name="tableName">table name.</param>
        /// <returns>the fluent command processor instance.</returns>
        public GetRowCountCmdProcessor WithTableName(string tableName)
        {
            this._tableName = tableName;
            return this;
        }

        /// <summary>
        /// Get grouped rowcount.  Uses same criteria as ProcessRowCountCmd. Output is a sequence of values, each of which is a count of rows matching the corresponding group.
        /// </summary>
        /// <returns>sequence of counts of rows per group.</returns>
        public IEnumerable<long> ProcessGroupedRowCountCmd()
        {
            // The grouped and ungrouped paths set the same options, except that only this one sets
            // GroupBy.
            try
            {
                // Whatever GetGroupedRowCount returns goes straight back to the caller, one count
                // per group.
                return this.Database.GetGroupedRowCount(this._tableName, configure =>
                {
                    configure.GroupBy = this._groupBy;
                    configure.Distinct = this._distinct;
                    // The expression is the column or expression being counted; the cmdlet
                    // defaults it to "*", so it is not null when called from there.
                    configure.Expression = this._columnName;
                    configure.CommandTimeout = this.CommandTimeout;
                    configure.ConfigureFilters(filters => filters.AddRange(this._filters));
                });
            }
            catch (Exception ex)
            {
                // Wrapping keeps only the message, so callers catch one SqlException type whatever
                // the failure.
                throw new SqlException(ex.Message);
            }
        }

        /// <summary>
        /// Get rowcount matching criteria passed in with this.
        /// </summary>
        /// <returns>count of rows matching the criteria.</returns>
        public long ProcessRowCountCmd()
        {
            try
            {
                // GroupBy is not passed here, so a stored group-by value is ignored on this path.
                return this.Database.GetRowCount(this._tableName, configure =>
                {
                    // Distinct counts distinct values of the expression rather than rows.
                    configure.Distinct = this._distinct;
                    configure.Expression = this._columnName;
                    configure.CommandTimeout = this.CommandTimeout;
                    // Null filters reach AddRange unchanged, because this class does no null check
                    // of its own.
                    configure.ConfigureFilters(filters => filters.AddRange(this._filters));
                });
            }
            catch (Exception ex)
            {
                throw new SqlException(ex.Message);
            }
        }
    }
}

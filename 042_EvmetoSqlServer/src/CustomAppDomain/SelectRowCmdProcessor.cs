namespace Evmeto.SqlServer.CustomAppDomain
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Management.Automation;
    using Evmeto.IntegrationModule.Common;
    using Evmeto.SqlServer.Domain;

    /// <summary>
    /// Query records from a database.
    /// </summary>
    public class SelectRowCmdProcessor : CommandProcessorBase
    {
        private FilterDescriptor[] _filters;
        private bool _descending;
        private int? _fetchNext;
        private int _offset;
        private string _orderBy;
        private bool _percent;
        private string _tableName;
        /// <summary>
        /// Top is a plain int, unlike the nullable top used by delete and update, so it defaults to
        /// 0 when never set.
        /// </summary>
        private int _top;
        private bool _withTies;

        /// <summary>
        /// Set filters to constrain query results.
        /// </summary>
        /// <param name="filters">array of columnName, value to filter on.</param>
        /// <returns>the fluent command processor instance.</returns>
        public SelectRowCmdProcessor WithFilters(FilterDescriptor[] filters)
        {
            this._filters = filters;
            return this;
        }

        /// <summary>
        /// Set order by descending.
        /// </summary>
        /// <param name="descending">order by descending.</param>
        /// <returns>the fluent command processor instance.</returns>
        public SelectRowCmdProcessor WithDescending(bool descending)
        {
            this._descending = descending;
            return this;
        }

        /// <summary>
        /// Set Fetch Next.
        /// </summary>
        /// <param name="fetchNext">fetch next rows.</param>
        /// <returns>the fluent command processor instance.</returns>
        public SelectRowCmdProcessor WithFetchNext(int? fetchNext)
        {
            this._fetchNext = fetchNext;
            return this;
        }

        /// <summary>
        /// Set offset.
        /// </summary>
        /// <param name="offset">number of rows to offset the output.</param>
        /// <returns>the fluent command processor instance.</returns>
        public SelectRowCmdProcessor WithOffset(int offset)
        {
            this._offset = offset;
            return this;
        }

        /// <summary>
        /// Set order by.
        /// </summary>
        /// <param name="orderBy">column to order by.</param>
        /// <returns>the fluent command processor instance.</returns>
        public SelectRowCmdProcessor WithOrderBy(string orderBy)
        {
            this._orderBy = orderBy;
            return this;
        }

        /// <summary>
        /// Set percent.
        /// </summary>
        /// <param name="percent">Whether to evaluate the top predicate as a percent of rows.</param>
        /// <returns>the fluent command processor instance.</returns>
        public SelectRowCmdProcessor WithPercent(bool percent)
        {
            this._percent = percent;
            return this;
        }

        /// <summary>
        /// Set table name.
        /// </summary>
        /// <param name="tableName">name of the table.</param>
        /// <returns>the fluent command processor instance.</returns>
        public SelectRowCmdProcessor WithTableName(string tableName)
        {
            this._tableName = tableName;
            return this;
        }

        /// <summary>
        /// Set top.
        /// </summary>
        /// <param name="top">grab the named number of rows from the table (maybe 'as a percent')</param>
        /// <returns>the fluent command processor instance.</returns>
        public SelectRowCmdProcessor WithTop(int top)
        {
            this._top = top;
            return this;
        }

        /// <summary>
        /// Set with ties.
        /// </summary>
        /// <param name="withTies">include ties in the top-n rows.</param>
        /// <returns>the fluent command processor instance.</returns>
        public SelectRowCmdProcessor WithTies(bool withTies)
        {
            this._withTies = withTies;
            return this;
        }

        /// <summary>
        /// Set database and connection settings.
        /// </summary>
        /// <param name="databaseSettings">settings for a database.</param>
        /// <param name="commandTimeout">command timeout.</param>
        /// <returns>the fluent command processor instance.</returns>
        public SelectRowCmdProcessor WithDatabaseSettings(DatabaseSettings databaseSettings, int commandTimeout)
        {
            this.CreateFluentDatabase(databaseSettings);
            this.CommandTimeout = commandTimeout;
            return this;
        }

        /// <summary>
        /// Process the select command as configured by this with* actions.
        /// </summary>
        /// <param name="parameterSetName">affects the way in which the processor aggregates results.</param>
        /// <returns>IEnumerable{PSObject} of rows containing selected results.</returns>
        public IEnumerable<PSObject> ProcessCmd(string parameterSetName)
        {
            try
            {
                // Paging options are applied by parameter set, so the offset settings and the top
                // settings never take effect together.
                return this.Database.SelectRows(this._tableName, configure =>
                {
                    configure.CommandTimeout = this.CommandTimeout;
                    configure.Descending = this._descending;
                    configure.OrderBy = this._orderBy;
                    // An empty filter array adds no predicate, so every row in the table is
                    // returned.
                    configure.ConfigureFilters(filters => filters.AddRange(this._filters));

                    // Any other set name, including null, applies neither paging nor top, so the
                    // select is unbounded.
                    switch (parameterSetName)
                    {
                        case "Offset":
                            // Offset defaults to 0, and a null FetchNext leaves the number of rows
                            // returned unbounded.
                            configure.Offset = this._offset;
                            configure.FetchNext = this._fetchNext;
                            break;
                        case "Top":
                            // If Top was never set it passes 0 here; how SelectRows treats a zero
                            // top decides what a bare "Top" set returns.
                            configure.Top = this._top;
                            configure.Percent = this._percent;
                            configure.WithTies = this._withTies;
                            break;
                    }
                }).ToList();
            }
            catch (Exception ex)
            {
                throw new SqlException(ex.Message);
            }
        }
    }
}

namespace Evmeto.SqlServer.CustomAppDomain
{
    using System;
    using Evmeto.IntegrationModule.Common;
    using Evmeto.SqlServer.Domain;

    /// <summary>
    /// Remove all table rows that match a predicate.
    /// </summary>
    public class DeleteRowCmdProcessor : CommandProcessorBase
    {
        private FilterDescriptor[] _filters;
        private string _tableName;
        private int? _top;
        private bool _percent;

        /// <summary>
        /// Set database and connection properties.
        /// </summary>
        /// <param name="databaseSettings">settings for a database.</param>
        /// <param name="commandTimeout">command timeout.</param>
        /// <returns>the fluent command processor instance.</returns>
        public DeleteRowCmdProcessor WithDatabaseSettings(DatabaseSettings databaseSettings, int commandTimeout)
        {
            this.CreateFluentDatabase(databaseSettings);
            this.CommandTimeout = commandTimeout;
            return this;
        }

        /// <summary>
        /// Set filters.
        /// </summary>
        /// <param name="filters">array of descriptions for the columnName and value to filter on.</param>
        /// <returns>the fluent command processor instance.</returns>
        public DeleteRowCmdProcessor WithFilters(FilterDescriptor[] filters)
        {
            this._filters = filters;
            return this;
        }

        /// <summary>
        /// Set table name.
        /// </summary>
        /// <param name="tableName">name of the table.</param>
        /// <returns>the fluent command processor instance.</returns>
        public DeleteRowCmdProcessor WithTableName(string tableName)
        {
            this._tableName = tableName;
            return this;
        }

        /// <summary>
        /// Set top.
        /// </summary>
        /// <param name="top">a top predicate.</param>
        /// <returns>the fluent command processor instance.</returns>
        public DeleteRowCmdProcessor WithTop(int? top)
        {
            this._top = top;
            return this;
        }

        /// <summary>
        /// Set percent.
        /// </summary>
        /// <param name="percent">whether to evaluete 'top' as a percent of rows.</param>
        /// <returns>the fluent command processor instance.</returns>
        public DeleteRowCmdProcessor WithPercent(bool percent)
        {
            this._percent = percent;
            return this;
        }

        /// <summary>
        /// Delete rows from the named table.
        /// </summary>
        /// <returns>
        /// the number of affected records in the database.
        /// </returns>
        public int ProcessCmd()
        {
            // Every failure is rethrown as SqlException carrying only the message, so callers see
            // one error type; the original stack trace and inner exception are not kept.
            try
            {
                // DeleteFrom returns the affected row count, which becomes the cmdlet's output.
                return this.Database.DeleteFrom(this._tableName, delete =>
                {
                    delete.CommandTimeout = this.CommandTimeout;
                    // A null top leaves the delete unbounded, so every row matching the filters is
                    // removed.
                    delete.Top = this._top;
                    // Percent changes how top is read, as a percentage of rows rather than a
                    // count; with top null it has nothing to act on.
                    delete.Percent = this._percent;
                    // With an empty filter array no predicate is added, so the delete reaches the
                    // whole table.
                    delete.ConfigureFilters(filters => filters.AddRange(this._filters));
                });
            }
            catch (Exception ex)
            {
                throw new SqlException(ex.Message);
            }
        }
    }
}

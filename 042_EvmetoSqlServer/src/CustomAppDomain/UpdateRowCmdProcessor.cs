namespace Evmeto.SqlServer.CustomAppDomain
{
    using System;
    using System.Collections;
    using Evmeto.IntegrationModule.Common;
    using Evmeto.SqlServer.Domain;

    /// <summary>
    /// A command processor for updating database tables.
    /// </summary>
    public class UpdateRowCmdProcessor : CommandProcessorBase
    {
        private FilterDescriptor[] _filters;
        private string _tableName;
        private Hashtable _values;
        private int? _top;
        private bool _percent;

        /// <summary>
        /// Set database and connection settings.
        /// </summary>
        /// <param name="databaseSettings">settings for a database.</param>
        /// <param name="commandTimeout">command timeout.</param>
        /// <returns>the fluent command processor instance.</returns>
        public UpdateRowCmdProcessor WithDatabaseSettings(DatabaseSettings databaseSettings, int commandTimeout)
        {
            this.CreateFluentDatabase(databaseSettings);
            this.CommandTimeout = commandTimeout;
            return this;
        }

        /// <summary>
        /// Set filters.
        /// </summary>
        /// <param name="filters">array of columnName, value to filter on.</param>
        /// <returns>the fluent command processor instance.</returns>
        public UpdateRowCmdProcessor WithFilters(FilterDescriptor[] filters)
        {
            this._filters = filters;
            return this;
        }

        /// <summary>
        /// Set Values.
        /// </summary>
        /// <param name="values">hashtable of values to be updated, with keys that match the columnName.</param>
        /// <returns>the fluent command processor instance.</returns>
        public UpdateRowCmdProcessor WithValues(Hashtable values)
        {
            this._values = values;
            return this;
        }

        /// <summary>
        /// Set table name.
        /// </summary>
        /// <param name="tableName">name of the table.</param>
        /// <returns>the fluent command processor instance.</returns>
        public UpdateRowCmdProcessor WithTableName(string tableName)
        {
            this._tableName = tableName;
            return this;
        }

        /// <summary>
        /// Set top.
        /// </summary>
        /// <param name="top">grab the named number of rows from the table (maybe 'as a percent').</param>
        /// <returns>the fluent command processor instance.</returns>
        public UpdateRowCmdProcessor WithTop(int? top)
        {
            this._top = top;
            return this;
        }

        /// <summary>
        /// Set percent.
        /// </summary>
        /// <param name="percent">Whether to evaluate the top predicate as a percent of rows.</param>
        /// <returns>the fluent command processor instance.</returns>
        public UpdateRowCmdProcessor WithPercent(bool percent)
        {
            this._percent = percent;
            return this;
        }

        /// <summary>
        /// Update rows.
        /// </summary>
        /// <returns>
        /// the number of affected records in the database.
        /// </returns>
        public int ProcessCmd()
        {
            try
            {
                // Update returns the number of affected rows, which becomes the cmdlet's int
                // output.
                return this.Database.Update(this._tableName, update =>
                {
                    update.CommandTimeout = this.CommandTimeout;
                    // A null top updates every row that matches the filters.
                    update.Top = this._top;
                    update.Percent = this._percent;
                    // Filters are added before values; both are configured on the same update.
                    update.ConfigureFilters(filters => filters.AddRange(this._filters));
                    // The hashtable keys are taken as column names to set; duplicate keys cannot
                    // occur in a Hashtable.
                    update.ConfigureValues(values => values.AddRange(this._values));
                });
            }
            catch (Exception ex)
            {
                // Only the message is kept, so every failure surfaces as SqlException.
                throw new SqlException(ex.Message);
            }
        }
    }
}

namespace Evmeto.SqlServer.CustomAppDomain
{
    using System;
    using System.Collections;
    using Evmeto.SqlServer.Domain;

    /// <summary>
    /// A command processor for inserting new rows into tables.
    /// </summary>
    public class InsertRowCmdProcessor : CommandProcessorBase
    {
        private string _tableName;
        private Hashtable _values;

        /// <summary>
        /// Set values used for insert.
        /// </summary>
        /// <param name="values">A hashtable of column names and values to be inserted.</param>
        /// <returns>the fluent command processor instance.</returns>
        public InsertRowCmdProcessor WithValues(Hashtable values)
        {
            this._values = values;
            return this;
        }

        /// <summary>
        /// Set table name where insert will be executed.
        /// </summary>
        /// <param name="tableName">the name of the table.</param>
        /// <returns>the fluent command processor instance.</returns>
        public InsertRowCmdProcessor WithTableName(string tableName)
        {
            this._tableName = tableName;
            return this;
        }

        /// <summary>
        /// Set database and connection settings.
        /// </summary>
        /// <param name="databaseSettings">settings for a database.</param>
        /// <param name="commandTimeout">command timeout.</param>
        /// <returns>the fluent command processor instance.</returns>
        public InsertRowCmdProcessor WithDatabaseSettings(DatabaseSettings databaseSettings, int commandTimeout)
        {
            this.CreateFluentDatabase(databaseSettings);
            this.CommandTimeout = commandTimeout;
            return this;
        }

        /// <summary>
        /// Process the insert command as configured by this with* actions.
        /// </summary>
        /// <returns>the result of the insert action.</returns>
        public object ProcessCmd()
        {
            try
            {
                // The insert result is passed back untyped as object, so the cmdlet writes
                // whatever InsertInto produces.
                return this.Database.InsertInto(this._tableName, configure =>
                {
                    configure.CommandTimeout = this.CommandTimeout;
                    // Each hashtable key is copied over as a column name and each value as that
                    // column's value; the cmdlet rejects a null table, so values is not null when
                    // called from there.
                    configure.ConfigureValues(values => values.AddRange(this._values));
                });
            }
            catch (Exception ex)
            {
                // The original exception type and stack are lost; only the message reaches the
                // caller.
                throw new SqlException(ex.Message);
            }
        }
    }
}

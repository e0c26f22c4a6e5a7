namespace Evmeto.SqlServer.CustomAppDomain
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Management.Automation;
    using Evmeto.SqlServer.Domain;

    /// <summary>
    /// Invoke stored procedures on databases.
    /// </summary>
    public class InvokeProcedureCmdProcessor : CommandProcessorBase
    {
        private string _procedureName;
        private Hashtable _values;

        /// <summary>
        /// Set procedure name.
        /// </summary>
        /// <param name="procedureName">sets procedure name with which to resolve invocation.</param>
        /// <returns>the fluent command processor instance.</returns>
        public InvokeProcedureCmdProcessor WithProcedureName(string procedureName)
        {
            this._procedureName = procedureName;
            return this;
        }

        /// <summary>
        /// Configure processor with connection settings from databaseSettings.
        /// </summary>
        /// <param name="databaseSettings">settings for a database.</param>
        /// <param name="commandTimeout">command timeout.</param>
        /// <returns>the fluent command processor instance.</returns>
        public InvokeProcedureCmdProcessor WithDatabaseSettings(DatabaseSettings databaseSettings, int commandTimeout)
        {
            this.CreateFluentDatabase(databaseSettings);
            this.CommandTimeout = commandTimeout;
            return this;
        }

        /// <summary>
        /// Set values for use with Invoke.
        /// </summary>
        /// <param name="values">the hashtable of values.</param>
        /// <returns>the fluent command processor instance.</returns>
        public InvokeProcedureCmdProcessor WithValues(Hashtable values)
        {
            this._values = values;
            return this;
        }

        /// <summary>
        /// Process the procedure as configured by this with* actions.
        /// </summary>
        /// <param name="parameterSetName">Hint about how to treat the result.</param>
        /// <returns>Results, single object or number of affected rows depending on the input value.</returns>
        public object ProcessCmd(string parameterSetName)
        {
            try
            {
                // An unknown or missing parameter set name defaults to a query that returns rows.
                switch (parameterSetName)
                {
                    case "ExecuteNonQuery":
                        return this.DoExecuteNonQuery();
                    case "ExecuteScaler":
                        return this.DoExecuteScaler();
                    default:
                        return this.DoExecuteQuery();
                }
            }
            catch (Exception ex)
            {
                throw new SqlException(ex.Message);
            }
        }

        /// <summary>
        /// The non-query result comes back as a PSObject rather than an int, which matches the
        /// cmdlet's declared output type for this set.
        /// </summary>
        private PSObject DoExecuteNonQuery()
        {
            return this.Database
                .InvokeProcedure(this._procedureName)
                .Timeout(this.CommandTimeout)
                .Values(this._values)
                .ExecuteNonQuery();
        }

        private object DoExecuteScaler()
        {
            return this.Database
                .InvokeProcedure(this._procedureName)
                .Timeout(this.CommandTimeout)
                .Values(this._values)
                .ExecuteScaler();
        }

        private IEnumerable<PSObject> DoExecuteQuery()
        {
            return this.Database
                .InvokeProcedure(this._procedureName)
                .Timeout(this.CommandTimeout)
                .Values(this._values)
                .ExecuteQuery().ToList();
        }
    }
}

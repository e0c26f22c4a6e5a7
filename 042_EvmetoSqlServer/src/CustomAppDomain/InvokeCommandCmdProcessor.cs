namespace Evmeto.SqlServer.CustomAppDomain
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Management.Automation;
    using Evmeto.SqlServer.Domain;

    /// <summary>
    /// Interactive query directed at databases.
    /// </summary>
    public class InvokeCommandCmdProcessor : CommandProcessorBase
    {
        private string _command;

        /// <summary>
        /// Set query or command to be used with all downstream methods from this.
        /// </summary>
        /// <param name="command">command or expression.</param>
        /// <returns>the fluent command processor instance.</returns>
        public InvokeCommandCmdProcessor WithCommand(string command)
        {
            this._command = command;
            return this;
        }

        /// <summary>
        /// Set database and connection settings.
        /// </summary>
        /// <param name="databaseSettings">settings for a database.</param>
        /// <param name="commandTimeout">command timeout.</param>
        /// <returns>the fluent command processor instance.</returns>
        public InvokeCommandCmdProcessor WithDatabaseSettings(DatabaseSettings databaseSettings, int commandTimeout)
        {
            this.CreateFluentDatabase(databaseSettings);
            this.CommandTimeout = commandTimeout;
            return this;
        }

        /// <summary>
        /// Process the query as configured by this with* actions.
        /// </summary>
        /// <param name="parameterSetName">Hint about whether to execute query, non-query or scaler.</param>
        /// <returns>Results, single object, or affected rows depending on parameterSetName.</returns>
        public object ProcessCmd(string parameterSetName)
        {
            try
            {
                // The string must exactly match a parameter set name, because any other value,
                // including null, falls through to a full query.
                switch (parameterSetName)
                {
                    case "ExecuteNonQuery":
                        return this.DoExecuteNonQuery();
                    // "Scaler" is spelled this way in the parameter set name too, so both must
                    // change together.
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

        private int DoExecuteNonQuery()
        {
            // The null third argument means no parameters are passed, so the command text runs
            // exactly as given.
            return this.Database.ExecuteNonQuery(this._command, this.CommandTimeout, null);
        }

        private object DoExecuteScaler()
        {
            return this.Database.ExecuteScaler(this._command, this.CommandTimeout, null);
        }

        private IEnumerable<PSObject> DoExecuteQuery()
        {
            // ToList reads every row now, while this app domain is still loaded, because it is
            // unloaded after the cmdlet returns.
            return this.Database.ExecuteQuery(this._command, this.CommandTimeout, null).ToList();
        }
    }
}

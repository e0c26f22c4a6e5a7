/*
 * Base for the SQL activity designers. It holds the database server and exposes its lookups of
 * databases, tables, schemas and procedures as protected helpers. Subclasses only implement
 * DesignActivity, which the gateway calls while the server's factory is still alive.
 */
using System;
using System.Collections.Generic;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.SqlServer.Domain;

namespace Evmeto.SqlServer.Discovery
{
    /// <summary>
    /// Base implementation to manage data collection when designing a <i>Sql</i> activity.
    /// </summary>
    public abstract class SqlActivityDesigner
    {
        private readonly IDatabaseServer _server;

        protected SqlActivityDesigner(IDatabaseServer server)
        {
            // A null server fails here at construction, not later inside a lookup.
            _server = server ?? throw new ArgumentNullException(nameof(server));
        }

        protected IEnumerable<string> ListDatabaseNames()
        {
            return _server.ListDatabaseNames();
        }

        protected IEnumerable<string> ListTableAndViewNames(string databaseName)
        {
            return _server.ListTableAndViewNames(databaseName);
        }

        /// <summary>
        /// alwaysEncrypted defaults to false. The update designer passes the context's encryption
        /// flag so the schema reflects it.
        /// </summary>
        protected SchemaTable GetSchemaTable(string databaseName, string tableName, bool alwaysEncrypted = false)
        {
            return _server.GetSchemaTable(databaseName, tableName, alwaysEncrypted);
        }

        protected IEnumerable<string> ListProcedureNames(string databaseName)
        {
            return _server.ListProcedureNames(databaseName);
        }

        protected ProcedureInfo GetProcedure(string databaseName, string procedureName)
        {
            return _server.GetProcedure(databaseName, procedureName);
        }

        public abstract void DesignActivity(IDesignContext context);
    }
}

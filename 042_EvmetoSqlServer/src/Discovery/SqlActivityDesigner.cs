/*
 * Base for every designer: it holds the database server that a designer queries and exposes its
 * two lookups, the list of database names and a database by name.
 */
using System;
using System.Security;
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.SqlServer.Domain;

namespace Evmeto.SqlServer.Discovery
{
    public abstract class SqlActivityDesigner
    {
        private readonly IDatabaseServer _server;
        protected SqlActivityDesigner(IDatabaseServer server)
        {
            _server = server ?? throw new ArgumentNullException(nameof(server));
        }

        public abstract void DesignActivity(IDesignContext context);

        /// <summary>
        /// Encryption defaults to off; designers call again with the flag once it is known.
        /// </summary>
        public IFluentDatabase GetDatabase(string name, bool alwaysEncrypted = false)
        {
            return _server.GetDatabase(name, alwaysEncrypted);
        }

        protected System.Collections.Generic.IEnumerable<string> ListDatabaseNames() => _server.ListDatabaseNames();
    }
}

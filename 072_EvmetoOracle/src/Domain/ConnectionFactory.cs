using System;
using System.Data.Common;
using System.Text;
using Oracle.ManagedDataAccess.Client;

namespace Evmeto.Oracle.Domain
{
    /// <summary>
    /// Opens Oracle connections built from host, port, service name and credentials, defaulting to
    /// port 1521 and a 30 second connect timeout.
    /// </summary>
    public class ConnectionFactory : IConnectionFactory
    {
        public const int DefaultPort = 1521;
        public const int DefaultConnectTimeout = 30;
        
        private readonly DbProviderFactory _factory;
        private readonly Lazy<string> _connectionString;

        public int Port { get; set; } = DefaultPort;

        public int ConnectTimeout { get; set; } = DefaultConnectTimeout;

        public ConnectionFactory(DbProviderFactory factory)
        {
            _factory = factory;
            // The cached string is fixed on first read of ConnectionString, so later changes to
            // Host, Port or credentials are not reflected in that property.
            _connectionString = new Lazy<string>(BuildConnectionString);
        }

        /// <summary>
        /// Gets or sets the host name to connect to.
        /// </summary>
        public string Host { get; set; }

        /// <summary>
        /// Gets or sets the Oracle service name to connect to.
        /// </summary>
        public string ServiceName { get; set; }

        /// <summary>
        /// Gets or sets the user name to connect with.
        /// </summary>
        public string UserId { get; set; }

        /// <summary>
        /// Gets ot sets the password to connect with.
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// Gets or sets a value indicating that we should show all accessible objects (tables, procedures).
        /// </summary>
        public bool ShowAllAccessibleObjects { get; set; }

        /// <summary>
        /// Gets the connection string with computed at runtime.
        /// </summary>
        public string ConnectionString
        {
            get
            {
                return _connectionString.Value;
            }
        }

        public OracleConnection CreateConnection()
        {
            // Builds the string afresh on every call, so property changes made after construction
            // apply to new connections.
            var connection = new OracleConnection(BuildConnectionString());
            
            connection.Open();
            
            var session = connection.GetSessionInfo();
            
            // Every session runs in UTC so date and time values read and written do not depend on
            // the server's session time zone.
            session.TimeZone = "UTC";
            
            connection.SetSessionInfo(session);
            
            return connection;
        }

        private string BuildConnectionString()
        {
            // Example with Host "db1", Port 1521, ServiceName "ORCL":
            // ...(HOST=db1)(PORT=1521)))(CONNECT_DATA=(SERVER=DEDICATED)(SERVICE_NAME=ORCL)));User
            // ID=...
            return new StringBuilder("Data Source=(DESCRIPTION=(ADDRESS_LIST=(ADDRESS=(PROTOCOL=TCP)(HOST=")
                .Append(Host)
                .Append(")(PORT=")
                .Append(Port)
                .Append(")))(CONNECT_DATA=(SERVER=DEDICATED)(SERVICE_NAME=")
                .Append(ServiceName)
                .Append(")));User ID=")
                .Append(UserId)
                .Append(";Password=\"")
                .Append(Password)
                .Append("\";Connect Timeout=")
                .Append(ConnectTimeout)
                .ToString();
        }
    }
}

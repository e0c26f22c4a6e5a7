/*
 * Creates open database connections through a provider factory, using connection settings supplied
 * as properties. The connection string is built from those properties on first use and then
 * cached, so every setting must be assigned before the first CreateConnection call or
 * ConnectionString read.
 */
using System;
using System.Data.Common;

namespace Evmeto.IntegrationPack.SqlServer.Domain
{
    public interface IConnectionFactory
    {
        DbConnection CreateConnection();
    }

    public class ConnectionFactory : IConnectionFactory
    {
        private readonly DbProviderFactory _factory;
        private Lazy<string> _connectionString;

        public ConnectionFactory(DbProviderFactory factory)
        {
            _factory = factory;
            _connectionString = new Lazy<string>(BuildConnectionString);
        }

        public string DataSource { get; set; }

        public string InitialCatalog { get; set; }

        public int ConnectionTimeout { get; set; }

        public bool IntegratedSecurity { get; set; }

        public string UserId { get; set; }

        public string Password { get; set; }

        public string ConnectionString => _connectionString.Value;

        public DbConnection CreateConnection()
        {
            var connection = _factory.CreateConnection();
            connection.ConnectionString = ConnectionString;
            // The connection is returned already open, and the caller owns it and must dispose of
            // it.
            connection.Open();
            return connection;
        }

        private string BuildConnectionString()
        {
            var builder = _factory.CreateConnectionStringBuilder();
            builder["Data Source"] = DataSource;
            builder["Connect Timeout"] = ConnectionTimeout;

            // A null or empty catalog is left out of the string entirely.
            if (!string.IsNullOrEmpty(InitialCatalog))
            {
                builder["Initial Catalog"] = InitialCatalog;
            }

            // UserId and Password are written only when integrated security is off; otherwise they
            // are ignored.
            if (IntegratedSecurity)
            {
                builder["Integrated Security"] = true;
            }
            else
            {
                builder["User ID"] = UserId;
                builder["Password"] = Password;
            }

            return builder.ToString();
        }
    }
}

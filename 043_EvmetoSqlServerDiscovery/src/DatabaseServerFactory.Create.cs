using Evmeto.SqlServer.Domain;

namespace Evmeto.SqlServer.Discovery
{
    public partial class DatabaseServerFactory
    {
        /// <summary>
        /// The server is created inside the factory's AppDomain, where the module's own
        /// configuration and SQL client load, and is reached by reference from here.
        /// </summary>
        public IDatabaseServer CreateDatabaseServer(DatabaseSettings settings)
        {
            return (IDatabaseServer)AppDomain.Value.CreateInstanceAndUnwrap(
                typeof(DatabaseServer).Assembly.FullName,
                typeof(DatabaseServer).FullName,
                false,
                System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance,
                null,
                new object[] { settings },
                null,
                null);
        }
    }
}

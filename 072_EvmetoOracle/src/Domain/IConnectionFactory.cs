/*
 * Creates Oracle connections; DiscoveryGateway sets ShowAllAccessibleObjects from the Show All
 * property.
 */
using Oracle.ManagedDataAccess.Client;

namespace Evmeto.Oracle.Domain
{
    public interface IConnectionFactory
    {
        OracleConnection CreateConnection();
        bool ShowAllAccessibleObjects { get; set; }
    }
}

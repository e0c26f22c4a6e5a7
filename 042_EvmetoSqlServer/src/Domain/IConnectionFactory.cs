using Microsoft.Data.SqlClient;

namespace Evmeto.SqlServer.Domain
{
    /// <summary>
    /// This represents an abstraction over a factory that creates connection to the SQL server in the system
    /// </summary>
    public interface IConnectionFactory
    {
        /// <summary>
        /// Creates a connection to the SQL server in the system
        /// </summary>
        /// <returns>
        /// An established connection to the SQL server in the system
        /// </returns>
        SqlConnection CreateConnection();
    }
}

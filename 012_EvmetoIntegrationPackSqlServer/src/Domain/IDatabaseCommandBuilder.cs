using System.Data.Common;
using System.Data.SqlClient;

namespace Evmeto.IntegrationPack.SqlServer.Domain
{
    /// <summary>
    /// Represents a db command builder.
    /// </summary>
    public interface IDatabaseCommandBuilder
    {
        /// <summary>
        /// Creates the database command on the given connection.
        /// </summary>
        /// <param name="connection">Connection to create the command on.</param>
        /// <returns>Database command.</returns>
        DbCommand Build(SqlConnection connection);
    }
}

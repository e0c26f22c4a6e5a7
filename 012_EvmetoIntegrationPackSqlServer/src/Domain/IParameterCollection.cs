/*
 * Receives the SqlParameter objects added inside ConfigureParameters delegates.
 */
using Microsoft.Data.SqlClient;


namespace Evmeto.IntegrationPack.SqlServer.Domain
{
    internal interface IParameterCollection
    {
        void AddParameter(SqlParameter parameter);
    }
}

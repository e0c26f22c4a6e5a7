/*
 * Holds a table to join together with its join condition and join type as strings.
 */
using Evmeto.IntegrationPack.SqlServer.Data;

namespace Evmeto.IntegrationPack.SqlServer.Domain
{
    public class JoinInfo
    {
        public SchemaTable Join { get; set; }
        public string JoinCondition { get; set; }
        public string JoinType { get; set; }
    }
}

/*
 * Describes one stored procedure parameter; ToString renders name, direction and SQL type, for
 * example "@Id (Input,Int)".
 */
using System.Data;

namespace Evmeto.IntegrationPack.SqlServer.Data
{
    public class ParameterInfo
    {
        public string Name { get; set; }
        public SqlDbType ProviderType { get; set; }
        public bool HasDefaultValue { get; set; }
        public object DefaultValue { get; set; }
        public object ReadOnly { get; set; }
        public int Size { get; set; }
        public System.Type DataType { get; set; }
        public ParameterDirection Direction { get; set; }
        public override string ToString()
        {
            return string.Format("{0} ({1},{2})", Name, Direction, ProviderType);
        }
    }
}

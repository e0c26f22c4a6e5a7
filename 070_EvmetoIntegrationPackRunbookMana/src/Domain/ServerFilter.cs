/*
 * Holds one filter's field name, comparison value and operator for the mappers.
 */
namespace Evmeto.IntegrationPack.RunbookManagement.Domain
{
    public class ServerFilter
    {
        public string Name { get; set; }
        public object Value { get; set; }
        public Operator Op { get; set; }

        public enum Operator { Default = 1, Eq = 2, Ne = 4 }
    }
}

/*
 * Parameters for an encoded-query record search on a target: the query text, a row limit, a
 * starting row, and a sort field and direction.
 */
namespace Evmeto.IntegrationPack.ServiceNow.Data
{
    public class QueryRecordsCommand
    {
        public string TargetName { get; set; }
        public string EncodedQuery { get; set; }
        public int Limit { get; set; }
        public int FirstRow { get; set; }
        public string OrderBy { get; set; }
        public bool AscendingOrder { get; set; }
    }
}

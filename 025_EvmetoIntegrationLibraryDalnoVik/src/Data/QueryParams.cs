/*
 * Options for running a configured query: an optional row limit and the query.
 */
namespace Evmeto.IntegrationLibrary.DalnoVik.Data
{
    public class QueryParams
    {
        public int? MaxRows { get; set; }

        public QueryInfo QueryInfo { get; set; }
    }
}

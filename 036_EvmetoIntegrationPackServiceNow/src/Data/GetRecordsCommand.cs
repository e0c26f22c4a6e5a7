/*
 * Parameters for fetching records from the named target: a row limit, a starting row, and a sort
 * field and direction.
 */
namespace Evmeto.IntegrationPack.ServiceNow.Data
{
    public class GetRecordsCommand
    {
        public string TargetName { get; set; }
        public int Limit { get; set; }
        public int FirstRow { get; set; }
        public string OrderBy { get; set; }
        public bool AscendingOrder { get; set; }
    }
}

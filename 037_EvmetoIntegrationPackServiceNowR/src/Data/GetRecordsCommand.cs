/*
 * Carries the Get Records options from the activity to the context's GetRecords call as one
 * object. QueryRecordsCommand extends it with an encoded query.
 */
namespace Evmeto.IntegrationPack.ServiceNow.Rest.Data
{
    public class GetRecordsCommand
    {
        public string TableName { get; set; }
        public int Limit { get; set; }
        public int FirstRow { get; set; }
        public string OrderBy { get; set; }
        public bool AscendingOrder { get; set; }
        public bool DisplayValue { get; set; }
    }
}

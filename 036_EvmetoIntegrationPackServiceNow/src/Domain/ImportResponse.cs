/*
 * Holds the table, record id, display details and status for one record returned from an import.
 */
namespace Evmeto.IntegrationPack.ServiceNow.Domain
{
    public class ImportResponse
    {
        public string TableName { get; set; }
        public string SysId { get; set; }
        public string DisplayName { get; set; }
        public string DisplayValue { get; set; }
        public string Status { get; set; }
        public string StatusMessage { get; set; }
    }
}

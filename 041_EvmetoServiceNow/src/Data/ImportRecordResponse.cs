/*
 * Output shape for the import cmdlet, one per returned table detail, holding its table, sys ID,
 * display and status fields.
 */
namespace Evmeto.ServiceNow.Data
{
    public class ImportRecordResponse
    {
        public string Table { get; set; }
        public string SysId { get; set; }
        public string DisplayName { get; set; }
        public string DisplayValue { get; set; }
        public string Status { get; set; }
        public string StatusMessage { get; set; }
    }
}

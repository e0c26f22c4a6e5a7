/*
 * Holds settings for monitoring records: the target name, a date-time format, an interval, and
 * flags that choose new records, updated records or both.
 */
namespace Evmeto.IntegrationPack.ServiceNow.Rest.Data
{
    public class MonitorRecordsCommand
    {
        public string TargetName { get; set; }
        public string DateTimeFormat { get; set; }
        public int MonitorInterval { get; set; }
        public bool MonitorNewRecords { get; set; }
        public bool MonitorUpdatedRecords { get; set; }
    }
}

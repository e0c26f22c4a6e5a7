/*
 * Settings for watching a target for new and/or updated records at an interval, together with a
 * date-time format string.
 */
namespace Evmeto.IntegrationPack.ServiceNow.Data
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

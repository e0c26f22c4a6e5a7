/*
 * Shared constants for date formats, the monitor interval, time zone and record limit. The
 * Orchestrator and ServiceNow date-time formats differ only in the T or the space between date and
 * time.
 */
namespace Evmeto.IntegrationPack.ServiceNow.Domain
{
    public static class Defaults
    {
        public const string OrchestratorDateTimeFormat = "yyyy-MM-ddTHH:mm:ss";
        public const string ServiceNowDateTimeFormat = "yyyy-MM-dd HH:mm:ss";
        public const string ServiceNowDate = "yyyy-MM-dd";
        public const int MonitorInterval = 30;
        public const string TimeZone = "Pacific Standard Time";
        public const int RecordLimit = 250;
    }
}

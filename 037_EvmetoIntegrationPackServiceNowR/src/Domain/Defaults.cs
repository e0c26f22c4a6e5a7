/*
 * Shared defaults: the monitor poll interval in seconds and the record limit per query.
 */
namespace Evmeto.IntegrationPack.ServiceNow.Rest.Domain
{
    public static class Defaults
    {
        public const int MonitorIntervalSeconds = 15;
        public const int RecordLimit = 1000;
    }
}

/*
 * Shared Orchestrator constants: the accepted date and date-time formats, a default monitor
 * interval of 15 seconds, and parse styles that read text without a zone as local time and convert
 * it to UTC.
 */
using System.Globalization;

namespace Evmeto.BMC.Helix.Itsm.Activities.Internal
{
    public static class Orchestrator
    {
        public const string OrchestratorDateTimeFormat = "yyyy-MM-ddTHH:mm:ss";
        public const string OrchestratorDateFormat = "yyyy-MM-dd";
        public const int MonitorIntervalSeconds = 15;
        public static DateTimeStyles DateTimeStyles = DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeLocal;
        public static string[] AllowedDateFormats = { OrchestratorDateFormat, OrchestratorDateTimeFormat };
        public const int MinJulianDate = 2415019;
    }
}

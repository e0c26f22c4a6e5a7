/*
 * Shared date and date-time format strings, both starting with a four-digit year, plus the integer
 * constant MinJulianDate.
 */
namespace Evmeto.Common.Integration
{
    public static class Constants
    {
        public const string OrchestratorDateTimeFormat = "yyyy-MM-ddTHH:mm:ss";
        public const string OrchestratorDateFormat = "yyyy-MM-dd";
        public const int MinJulianDate = 2415019;
    }
}

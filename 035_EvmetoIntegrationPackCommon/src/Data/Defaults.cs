namespace Evmeto.IntegrationPack.Common.Data
{
    /// <summary>
    /// Date formats use HH, a 24-hour clock, and include no offset.
    /// </summary>
    public static class Defaults
    {
        /// <summary>
        /// Orchestrator date and time format, yyyy-MM-ddTHH:mm:ss
        /// </summary>
        public const string OrchestratorDateTimeFormat = "yyyy-MM-ddTHH:mm:ss";

        /// <summary>
        /// Orchestrator date format, yyyy-MM-dd
        /// </summary>
        public const string OrchestratorDateFormat = "yyyy-MM-dd";
        /// <summary>
        /// VBA-style Julian date day number representing 01/01/1900.
        /// </summary>
        public const int MinJulianDate = 2415019; // VBA Style Julian date day number representing 01/01/1900
    }
}

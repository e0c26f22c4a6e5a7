/*
 * Holds parameter names as constants. AlertId, TimeRange, Start, End, SortBy, Ascending and
 * Filters mirror the With methods of GetAzureAlertCmdProcessor, and NewState mirrors
 * SetAzureAlertStateCmdProcessor.
 */
namespace Evmeto.Azure.Monitor.Common.Strings
{
    public static class Param
    {
        public const string Connection = "Connection";
        public const string AlertId = "AlertId";
        public const string TimeRange = "TimeRange";
        public const string Start = "Start";
        public const string End = "End";
        public const string SortBy = "SortBy";
        public const string Ascending = "Ascending";
        public const string Filters = "Filters";
        public const string NewState = "NewState";
    }
}

/*
 * Holds label strings as constants. The first group contains spaces and reads as display text for
 * search, time and sort choices. The last four follow identifier style with no spaces, naming
 * alert rule, target resource and the old and new alert state.
 */
namespace Evmeto.Azure.Monitor.Common.Strings
{
    public static class Display
    {
        public const string SearchBy = "Search By";
        public const string TimeRange = "Time Range";
        public const string CustomTimeRange = "Custom Time Range";

        public const string AlertId = "Alert ID";
        public const string Start = "Start Time";
        public const string End = "End Time";
        public const string SortBy = "Sort By";
        public const string Ascending = "Ascending";
        public const string NewState = "New State";

        public const string AlertRuleId = "AlertRuleId";
        public const string TargetResourceId = "TargetResourceId";

        public const string NewAlertState = "NewAlertState";
        public const string OldAlertState = "OldAlertState";
    }
}

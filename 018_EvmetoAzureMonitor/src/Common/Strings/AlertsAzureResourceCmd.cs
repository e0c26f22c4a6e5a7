/*
 * Option lists offered to users: how an alert is searched for, a yes/no choice, and the time-range
 * codes.
 */
using System.Collections.Generic;

namespace Evmeto.Azure.Monitor.Common.Strings
{
    public static class SearchByOptionsGetAlert
    {
        public const string AlertId = "Alert ID";
        public const string Filters = "Filters";

        public static readonly IList<string> List = new List<string>
        {
            AlertId,
            Filters
        };
    }

    public static class YesNoOptions
    {
        public const string Yes = "Yes";
        public const string No = "No";

        public static readonly IList<string> List = new List<string>
        {
            Yes,
            No
        };
    }

    public static class TimeRangeOptions
    {
        public const string OneHour = "1h";
        public const string OneDay = "1d";
        public const string SevenDays = "7d";
        public const string ThirtyDays = "30d";

        /// <summary>
        /// This is the infrastructure's list object itself, not one built from the four constants
        /// above, so the two can differ.
        /// </summary>
        public static readonly IList<string> List = Infrastructure.Integration.Common.Strings.Alert.TimeRangeOptions.List;
    }
}

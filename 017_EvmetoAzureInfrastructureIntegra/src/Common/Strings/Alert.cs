/*
 * Holds the fixed strings for alert queries: field names for filtering and sorting, allowed values
 * for time range, state, monitor condition, monitor service and severity, query parameter names
 * and sort order words. Most groups pair const values, usable in switch cases and attributes, with
 * a static List of the same values for membership checks and enumeration. QueryParams and
 * SortOrderOptions have consts only. Each field-name string is the camelCase form of an
 * IAzureAlert property name.
 */
using System.Collections.Generic;

namespace Evmeto.Azure.Infrastructure.Integration.Common.Strings
{
    public static class Alert
    {
        public static class FilterFields
        {
            public const string AlertRule = "alertRule";
            public const string AlertState = "alertState";
            public const string MonitorCondition = "monitorCondition";
            public const string MonitorService = "monitorService";
            public const string Severity = "severity";
            public const string SmartGroupId = "smartGroupId";
            public const string TargetResource = "targetResource";
            public const string TargetResourceGroup = "targetResourceGroup";
            public const string TargetResourceType = "targetResourceType";

            /// <summary>
            /// The list holds all nine filter constants, but the first two swap places: AlertState
            /// comes before AlertRule, so code reading it by index sees that order.
            /// </summary>
            public static readonly IList<string> List = new List<string>
            {
                AlertState,
                AlertRule,
                MonitorCondition,
                MonitorService,
                Severity,
                SmartGroupId,
                TargetResource,
                TargetResourceGroup,
                TargetResourceType,
            };
        }

        /// <summary>
        /// Overlaps FilterFields only in part: lastModifiedDateTime, name, startDateTime and
        /// targetResourceName are sort-only, while alertRule, monitorService, smartGroupId and
        /// targetResource are filter-only.
        /// </summary>
        public static class SortFields
        {
            public const string AlertState = "alertState";
            public const string LastModifiedDateTime = "lastModifiedDateTime";
            public const string MonitorCondition = "monitorCondition";
            public const string Name = "name";
            public const string Severity = "severity";
            public const string StartDateTime = "startDateTime";
            public const string TargetResourceGroup = "targetResourceGroup";
            public const string TargetResourceName = "targetResourceName";
            public const string TargetResourceType = "targetResourceType";
            public static readonly IList<string> List = new List<string>
            {
                AlertState,
                LastModifiedDateTime,
                MonitorCondition,
                Name,
                Severity,
                StartDateTime,
                TargetResourceGroup,
                TargetResourceName,
                TargetResourceType,
            };

        }

        /// <summary>
        /// Each value is a count plus a unit letter, h for hours and d for days, so "7d" is seven
        /// days.
        /// </summary>
        public static class TimeRangeOptions
        {
            public const string OneHour = "1h";
            public const string OneDay = "1d";
            public const string SevenDays = "7d";
            public const string ThirtyDays = "30d";

            public static readonly IList<string> List = new List<string>
            {
                OneHour,
                OneDay,
                SevenDays,
                ThirtyDays,
            };
        }

        public static class StateOptions
        {
            /// <summary>
            /// State values are capitalized, unlike the camelCase field names, and List.Contains
            /// compares case-sensitively by default, so "new" is not found.
            /// </summary>
            public const string Acknowledged = "Acknowledged";
            public const string Closed = "Closed";
            public const string New = "New";
            public static readonly IList<string> List = new List<string>
            {
                Acknowledged,
                Closed,
                New
            };
        }

        public static class MonitorConditionOptions
        {
            public const string Fired = "Fired";
            public const string Resolved = "Resolved";
            public static readonly IList<string> List = new List<string>
            {
                Fired,
                Resolved
            };
        }

        public static class MonitorServiceOptions
        {
            /// <summary>
            /// Several values contain spaces, such as "ActivityLog Administrative" and "VM
            /// Insights", so they need encoding when placed in a URL query.
            /// </summary>
            public const string ActivityLogAdministrative = "ActivityLog Administrative";
            public const string ActivityLogAutoscale = "ActivityLog Autoscale";
            public const string ActivityLogPolicy = "ActivityLog Policy";
            public const string ActivityLogRecommendation = "ActivityLog Recommendation";
            public const string ActivityLogSecurity = "ActivityLog Security";
            public const string ApplicationInsights = "Application Insights";
            public const string LogAnalytics = "Log Analytics";
            public const string Nagios = "Nagios";
            public const string Platform = "Platform";
            public const string Scom = "SCOM";
            public const string ServiceHealth = "ServiceHealth";
            public const string SmartDetector = "SmartDetector";
            public const string VmInsights = "VM Insights";
            public const string Zabbix = "Zabbix";
            public const string ResourceHealth = "Resource Health";

            /// <summary>
            /// The list is ordered by value rather than by declaration, so ResourceHealth sits
            /// between Platform and Scom; it holds all fifteen constants.
            /// </summary>
            public static readonly IList<string> List = new List<string>
            {
                ActivityLogAdministrative,
                ActivityLogAutoscale,
                ActivityLogPolicy,
                ActivityLogRecommendation,
                ActivityLogSecurity,
                ApplicationInsights,
                LogAnalytics,
                Nagios,
                Platform,
                ResourceHealth,
                Scom,
                ServiceHealth,
                SmartDetector,
                VmInsights,
                Zabbix
            };
        }


        public static class SeverityOptions
        {
            public const string Sev0 = "Sev0";
            public const string Sev1 = "Sev1";
            public const string Sev2 = "Sev2";
            public const string Sev3 = "Sev3";
            public const string Sev4 = "Sev4";

            /// <summary>
            /// Sev0 to Sev4 in order, so the index equals the digit: List[2] is "Sev2".
            /// </summary>
            public static readonly IList<string> List = new List<string>
            {
                Sev0,
                Sev1,
                Sev2,
                Sev3,
                Sev4,
            };
        }

        public static class QueryParams
        {
            /// <summary>
            /// "api-version" is hyphenated, while the other parameter names are camelCase.
            /// </summary>
            public const string ApiVersion = "api-version";
            public const string PageCount = "pageCount";
            public const string SortBy = "sortBy";
            public const string SortOrder = "sortOrder";
            public const string TimeRange = "timeRange";
            public const string CustomTimeRange = "customTimeRange";
            public const string NewState = "newState";
        }

        /// <summary>
        /// Each direction has a short and a long spelling, so four strings name the two directions.
        /// </summary>
        public static class SortOrderOptions
        {
            public const string Asc = "asc";
            public const string Ascending = "ascending";
            public const string Desc = "desc";
            public const string Descending = "descending";

        }
    }
}

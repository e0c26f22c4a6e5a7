/*
 * Models an alert as a flat set of read-only properties over a nested shape. The settable Id,
 * Name, Type and Properties hold the data, and every other property reads through
 * Properties.Essentials, or through its ActionStatus for suppression. Each step uses
 * null-conditional access, so a missing Properties, Essentials or ActionStatus yields null instead
 * of throwing. AzureAlertQueryInfo, alongside it, collects the paging, sorting, time-range and
 * filter settings for querying such alerts. Its time range can be set only through the two
 * SetTimeRange overloads, which also record which form was used.
 */
using System;
using System.Collections.Generic;
using Evmeto.Azure.Infrastructure.Integration.Data;
using Evmeto.Azure.Infrastructure.Integration.Service;

namespace Evmeto.Azure.Infrastructure.Integration.Data
{
    public class AzureAlert : AzureRestResponse, IAzureAlert
    {
        /// <summary>
        /// Same value as Id, exposed under the interface's alert-specific name.
        /// </summary>
        public string AlertId => Id;

        public string AlertRule => Properties?.Essentials?.AlertRule;

        public string AlertState => Properties?.Essentials?.AlertState;

        public string Description => Properties?.Essentials?.Description;

        public string Id { get; set; }

        /// <summary>
        /// Null both when a nested object is missing and when the flag itself was never set, so
        /// callers cannot tell those cases apart.
        /// </summary>
        public bool? IsSuppressed => Properties?.Essentials?.ActionStatus?.IsSuppressed;

        public DateTime? LastModifiedDateTime => Properties?.Essentials?.LastModifiedDateTime;

        public string LastModifiedUserName => Properties?.Essentials?.LastModifiedUserName;

        public string MonitorCondition => Properties?.Essentials?.MonitorCondition;

        public string MonitorService => Properties?.Essentials?.MonitorService;

        public string Name { get; set; }

        public AlertProperties Properties { get; set; }

        /// <summary>
        /// Mirrors Type; both return the same stored string.
        /// </summary>
        public string ResourceType => Type;

        public string Severity => Properties?.Essentials?.Severity;
        
        public string SignalType => Properties?.Essentials?.SignalType;

        public string SmartGroupId => Properties?.Essentials?.SmartGroupId;

        public string SmartGroupingReason => Properties?.Essentials?.SmartGroupingReason;

        public string SourceCreatedId => Properties?.Essentials?.SourceCreatedId;

        public DateTime? StartDateTime => Properties?.Essentials?.StartDateTime;

        public string TargetResource => Properties?.Essentials?.TargetResource;

        public string TargetResourceGroup => Properties?.Essentials?.TargetResourceGroup;

        public string TargetResourceName => Properties?.Essentials?.TargetResourceName;

        public string TargetResourceType => Properties?.Essentials?.TargetResourceType;

        public string Type { get; set; }

        public class AlertProperties
        {
            public AlertEssentials Essentials { get; set; }
        }

        /// <summary>
        /// Holds the raw values that AzureAlert's top-level properties forward; a field added here
        /// is visible through AzureAlert only once a matching forwarding property is added above.
        /// </summary>
        public class AlertEssentials
        {
            public ActionStatus ActionStatus { get; set; }

            public string AlertRule { get; set; }

            public string AlertState { get; set; }

            public string Description { get; set; }

            public DateTime? LastModifiedDateTime { get; set; }

            public string LastModifiedUserName { get; set; }

            public string MonitorCondition { get; set; }

            public string MonitorService { get; set; }
            
            public string Severity { get; set; }

            public string SignalType { get; set; }

            public string SmartGroupId { get; set; }

            public string SmartGroupingReason { get; set; }

            public string SourceCreatedId { get; set; }

            public DateTime? StartDateTime { get; set; }

            public string TargetResource { get; set; }

            public string TargetResourceGroup { get; set; }

            public string TargetResourceName { get; set; }

            public string TargetResourceType { get; set; }
        }

        public class ActionStatus
        {
            public bool? IsSuppressed { get; set; }
        }
    }

    public class AzureAlertQueryInfo
    {
        /// <summary>
        /// Defaults to 100 records per page; being nullable, it can be cleared to null.
        /// </summary>
        public int? MaxPageRecords { get; set; } = 100;

        public string SortBy { get; set; }

        public AlertSortOrder SortOrder { get; set; }

        /// <summary>
        /// The private setter means TimeRange and IsCustomTimeRange change together only through
        /// SetTimeRange, so the flag matches how the range was given; before any call they are null
        /// and false.
        /// </summary>
        public string TimeRange { get; private set; }

        public bool IsCustomTimeRange { get; private set; }

        /// <summary>
        /// Stores the given text unchanged, without validation, and marks the range as not custom.
        /// </summary>
        public void SetTimeRange(string timeRange)
        {
            TimeRange = timeRange;
            IsCustomTimeRange = false;
        }

        /// <summary>
        /// Converts both ends to UTC and joins them as "start/end", then marks the range custom; a
        /// value whose Kind is Unspecified is treated as local time by ToUniversalTime and shifted
        /// by the local offset.
        /// </summary>
        public void SetTimeRange(DateTime start, DateTime end)
        {
            TimeRange = FormatTimeIntervalUtc(start, end);
            IsCustomTimeRange = true;
        }

        private static string FormatTimeIntervalUtc(DateTime start, DateTime end)
        {
            return $"{start.ToUniversalTime().ToString(DateTimeFormat)}/{end.ToUniversalTime().ToString(DateTimeFormat)}";
        }

        /// <summary>
        /// Get-only list created once; AddFilter and a direct Filters.Add append to the same list
        /// in call order.
        /// </summary>
        public IList<Filter> Filters { get; } = new List<Filter>();

        /// <summary>
        /// Writes seven fractional-second digits, and the K specifier emits "Z" for the UTC values
        /// produced above; this is a public static mutable field, so changing it alters every later
        /// interval string.
        /// </summary>
        public static string DateTimeFormat = "yyyy-MM-ddTHH:mm:ss.fffffffK";

        public void AddFilter(Filter filter)
        {
            Filters.Add(filter);
        }
    }
}

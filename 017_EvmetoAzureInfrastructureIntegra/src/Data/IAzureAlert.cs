/*
 * Read-only view of one alert: its rule, state, condition, service, severity, grouping, timing and
 * target resource, exposed as getters only.
 */
using System;

namespace Evmeto.Azure.Infrastructure.Integration.Data
{
    /// <summary>
    /// Basic Azure Alert Resource interface
    /// </summary>
    public interface IAzureAlert
    {
        string AlertRule { get; }
        string AlertState { get; }
        string Description { get; }
        string AlertId { get; }
        /// <summary>
        /// Nullable, so null is a third value besides true and false; the two DateTime? properties
        /// below can likewise be null.
        /// </summary>
        bool? IsSuppressed { get; }
        DateTime? LastModifiedDateTime { get; }
        string LastModifiedUserName { get; }
        string MonitorCondition { get; }
        string MonitorService { get; }
        string Name { get; }
        string Severity { get; }
        string SignalType { get; }
        string SmartGroupId { get; }
        string SmartGroupingReason { get; }
        string SourceCreatedId { get; }
        DateTime? StartDateTime { get; }
        string TargetResource { get; }
        string TargetResourceGroup { get; }
        string TargetResourceName { get; }
        string TargetResourceType { get; }
        string ResourceType { get; }
    }
}

/*
 * Read-only record of one change to an alert: who made it, when, which event, and the values
 * before and after.
 */
using System;

namespace Evmeto.Azure.Infrastructure.Integration.Data
{
    public interface IAzureAlertHistory
    {
        string AlertId { get; }
        string AlertGuid { get; }
        string AlertHistoryId { get; }
        string AlertName { get; }
        string Comments { get; }
        string Description { get; }
        string ModificationEvent { get; }
        DateTime? ModifiedAt { get; }
        string ModifiedBy { get; }
        /// <summary>
        /// Both values are strings, whatever the type of the changed field.
        /// </summary>
        string NewValue { get; }
        string OldValue { get; }
        string ResourceType { get; }
    }
}

/*
 * Tracks the start of a monitoring window and builds Helix query strings that select entries
 * created or modified at or after that start. The window begins one interval before construction,
 * in UTC, and moves forward through ResetTo. The time is written in round-trip "o" format.
 */
using System;

namespace Evmeto.BMC.Helix.Itsm.Activities.Internal
{
    public sealed class MonitorWindow
    {
        private const int CreateDateFieldId = 3;
        private const int ModifiedDateFieldId = 6;

        public MonitorWindow(TimeSpan minimumInterval)
        {
            MinimumInterval = minimumInterval;
            Begin = DateTimeOffset.UtcNow.Subtract(minimumInterval).TrimMilliseconds();
        }

        public DateTimeOffset Begin { get; set; }

        public TimeSpan MinimumInterval { get; }

        public string GetMonitorNewAndUpdatedQuery()
        {
            return $"'{ModifiedDateFieldId}' >= \"{Begin:o}\"";
        }

        public string GetMonitorNewQuery()
        {
            return $"'{CreateDateFieldId}' >= \"{Begin:o}\"";
        }

        public string GetMonitorUpdatedQuery()
        {
            // Selects entries modified in the window whose create and modify date fields differ.
            return $"'{ModifiedDateFieldId}' >= \"{Begin:o}\" AND '{CreateDateFieldId}' != '{ModifiedDateFieldId}'";
        }

        public void ResetTo(DateTimeOffset timeStamp)
        {
            Begin = timeStamp.ToUniversalTime().TrimMilliseconds();
        }
    }
}

using System;

namespace Evmeto.AutomationPortal.Internal
{
    /// <summary>
    /// The time from which a monitor asks for created or updated requests: one interval back at
    /// start, then the last update time seen.
    /// </summary>
    public sealed class MonitorWindow
    {
        public MonitorWindow(int intervalSeconds)
        {
            Value = DateTimeOffset.UtcNow.AddSeconds(-intervalSeconds);
        }

        public DateTimeOffset Value { get; private set; }

        public void Set(DateTimeOffset value) => Value = value;
    }
}

using System;

namespace Evmeto.AutomationPortal.Core.Internal
{
    public static class DateTimeOffsetExtensions
    {
        /// <summary>
        /// Drops the sub-second part, as the portal keeps times to the second.
        /// </summary>
        public static DateTimeOffset TrimMilliseconds(this DateTimeOffset value)
        {
            return new DateTimeOffset(value.Ticks - value.Ticks % TimeSpan.TicksPerSecond, value.Offset);
        }
    }
}

using System;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Extensions
{
    public static class DateTimeExtensions
    {
        /// <summary>
        /// Drops the milliseconds (and smaller parts), keeping the kind.
        /// </summary>
        public static DateTime TrimMilliseconds(this DateTime value)
        {
            return new DateTime(value.Ticks - value.Ticks % TimeSpan.TicksPerSecond, value.Kind);
        }
    }
}

/*
 * Turns an activity output into a filter with a fixed relation set and a date-time browser, and
 * returns the filter.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Microsoft.SystemCenter.Domain
{
    public static class ActivityOutputExtensions
    {
        /// <summary>
        /// Cast directly from a number, not from a named enum member.
        /// </summary>
        private const Relation DateTimeRelations = (Relation)120;

        public static IActivityFilter WithDateTimeFilter(this IActivityOutput activityOutput)
        {
            return activityOutput
                .WithFilter(DateTimeRelations)
                .WithDateTimeBrowser();
        }
    }
}

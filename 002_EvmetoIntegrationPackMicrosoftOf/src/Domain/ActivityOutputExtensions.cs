/*
 * Extension methods that attach a filter to an activity output, each choosing a fixed set of
 * comparison relations by data type. Date-time and boolean filters also attach a value browser;
 * string, numeric and time-span filters return the bare filter.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Microsoft.Office365.Domain
{
    public static class ActivityOutputExtensions
    {
        private const Relation DateTimeRelations = (Relation)120;

        private const Relation BooleanRelation = (Relation)6;

        private const Relation StringRelations = (Relation)32262;

        private const Relation NumericRelations = (Relation)126;

        public static IActivityFilter WithDateTimeFilter(this IActivityOutput activityOutput)
        {
            return activityOutput.WithFilter(DateTimeRelations).WithDateTimeBrowser();
        }

        public static IActivityFilter WithBooleanFilter(this IActivityOutput activityOutput)
        {
            return activityOutput.WithFilter(BooleanRelation).WithBooleanBrowser();
        }

        public static IActivityFilter WithStringFilter(this IActivityOutput activityOutput)
        {
            return activityOutput.WithFilter(StringRelations);
        }

        public static IActivityFilter WithNumericFilter(this IActivityOutput activityOutput)
        {
            return activityOutput.WithFilter(NumericRelations);
        }

        public static IActivityFilter WithTimeSpanFilter(this IActivityOutput activityOutput)
        {
            // Time spans share the numeric relation set, so changing NumericRelations changes both
            // this filter and the numeric one.
            return activityOutput.WithFilter(NumericRelations);
        }
    }
}

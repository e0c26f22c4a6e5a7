/*
 * Attaches Orchestrator filter relations to an activity output according to the kind of value it
 * holds. Date-time and numeric outputs get the six equality and ordering relations, boolean and id
 * outputs get only equality and inequality, and string outputs get the Relation.Text set.
 * Date-time and boolean filters also attach the matching value browser; the others return the
 * filter exactly as WithFilter gives it.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;
using System.Security;

namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain
{
    public static class ActivityOutputExtensions
    {
        public const Relation DateTimeRelations = Relation.IsEqualTo | Relation.IsNotEqualTo |
                                                  Relation.IsLessThan | Relation.IsLessThanOrEqualTo |
                                                  Relation.IsGreaterThan | Relation.IsGreaterThanOrEqualTo;

        public const Relation BooleanRelations = Relation.IsEqualTo | Relation.IsNotEqualTo;

        public const Relation IdRelations = Relation.IsEqualTo | Relation.IsNotEqualTo;

        public static IActivityFilter WithDateTimeFilter(this IActivityOutput activityOutput)
        {
            return activityOutput.WithFilter(DateTimeRelations).WithDateTimeBrowser();
        }

        public static IActivityFilter WithBooleanFilter(this IActivityOutput activityOutput)
        {
            return activityOutput.WithFilter(BooleanRelations).WithBooleanBrowser();
        }

        public static IActivityFilter WithStringFilter(this IActivityOutput activityOutput)
        {
            return activityOutput.WithFilter(Relation.Text);
        }

        public static IActivityFilter WithNumericFilter(this IActivityOutput activityOutput)
        {
            // Numeric outputs share DateTimeRelations, so they offer the same six comparisons but
            // no date browser.
            return activityOutput.WithFilter(DateTimeRelations);
        }

        public static IActivityFilter WithIdFilter(this IActivityOutput activityOutput)
        {
            return activityOutput.WithFilter(IdRelations);
        }
    }
}

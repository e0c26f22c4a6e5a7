using EnsureThat;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.BMC.Helix.Itsm.Activities.Internal
{
    /// <summary>
    /// Attaches preset sets of filter relations to designer filters, as Relation flag
    /// combinations.
    /// </summary>
    public static class FilterDesignerExtensions
    {
        private const Relation EqualityRelations = Relation.EqualTo | Relation.NotEqualTo;
        private const Relation NumericRelations = EqualityRelations | Relation.LessThan | Relation.LessThanOrEqualTo
            | Relation.GreaterThan | Relation.GreaterThanOrEqualTo;
        private const Relation StringRelations = EqualityRelations | Relation.Matches | Relation.DoesNotMatch
            | Relation.StartsWith | Relation.EndsWith | Relation.Contains;

        /// <summary>
        /// Each method throws if source is null and otherwise returns the same filter so calls can
        /// be chained.
        /// </summary>
        public static IActivityFilter WithEqualityRelations(this IActivityFilter source)
        {
            return Ensure.Any.IsNotNull(source, nameof(source))
                         .WithRelations(EqualityRelations);
        }

        public static IActivityFilter WithNumericRelations(this IActivityFilter source)
        {
            return Ensure.Any.IsNotNull(source, nameof(source))
                         .WithRelations(NumericRelations);
        }

        public static IActivityFilter WithStringRelations(this IActivityFilter source)
        {
            return Ensure.Any.IsNotNull(source, nameof(source))
                         .WithRelations(StringRelations);
        }
    }
}

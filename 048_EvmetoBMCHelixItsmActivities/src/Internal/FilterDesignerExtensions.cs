/*
 * Extension methods that set which comparison relations an Orchestrator filter offers, choosing
 * one of three fixed Relation values for equality, numeric or string fields. Each method throws if
 * the filter is null, and returns the filter from WithRelations so calls can be chained.
 */
using EnsureThat;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.BMC.Helix.Itsm.Activities.Internal
{
    public static class FilterDesignerExtensions
    {
        private const Relation EqualityRelations = (Relation)6;
        private const Relation NumericRelations = (Relation)126;
        private const Relation StringRelations = (Relation)15878;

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

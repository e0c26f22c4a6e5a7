using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.NagiosXi.Activities.Orchestrator.Design.Replacements
{
    /// <summary>
    /// Relation sets the monitor activities offer on their filters.
    /// </summary>
    public static class FilterRelations
    {
        /// <summary>
        /// The flags are OR-ed so one value carries every comparison offered. Substring tests are
        /// left out.
        /// </summary>
        public const Relation Numeric = Relation.EqualTo | Relation.NotEqualTo |
                                        Relation.LessThan | Relation.LessThanOrEqualTo |
                                        Relation.GreaterThan | Relation.GreaterThanOrEqualTo;

        /// <summary>
        /// Only substring tests are offered, with no equality or ordering.
        /// </summary>
        public const Relation StringInclude = Relation.Contains | Relation.DoesNotContain;
    }
}

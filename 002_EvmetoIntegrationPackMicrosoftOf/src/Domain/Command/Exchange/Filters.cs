using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Microsoft.Office365.Domain.Command.Exchange
{
    /// <summary>
    /// The relations the Exchange commands offer on their output filters, under the names of the
    /// Exchange filter operators that ExchangeFilterBuilder renders them as.
    /// </summary>
    internal static class Filters
    {
        public const Relation Equals = Relation.EqualTo;
        public const Relation NotEqualTo = Relation.NotEqualTo;
        public const Relation Like = Relation.Matches;
        public const Relation NotLike = Relation.DoesNotMatch;
        public const Relation Exists = Relation.Contains;
        public const Relation DoesNotContain = Relation.DoesNotContain;
        public const Relation GreaterThan = Relation.GreaterThan;
        public const Relation GreaterThanOrEqualTo = Relation.GreaterThanOrEqualTo;
        public const Relation LessThan = Relation.LessThan;
        public const Relation LessThanOrEqualTo = Relation.LessThanOrEqualTo;
        public const Relation OnOrAfter = Relation.After;
        public const Relation OnOrBefore = Relation.Before;
    }
}

using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.NagiosXi.Activities.ActivityData
{
    /// <summary>
    /// Relation sets for filters on text the user types: the ones the REST API filters send.
    /// </summary>
    public static class RelationOptions
    {
        public const Relation User = Relation.EqualTo | Relation.NotEqualTo | Relation.StartsWith |
                                     Relation.EndsWith | Relation.Contains | Relation.DoesNotContain;
    }
}

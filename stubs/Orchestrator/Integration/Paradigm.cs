// Stand-in for the Paradigm namespace of the Orchestrator Integration Toolkit SDK: only the members the packs use.
namespace Microsoft.SystemCenter.Orchestrator.Integration.Paradigm
{
    /// <summary>Relation sets offered on filters of typed values and of text with wildcards.</summary>
    public static class SupportedRelations
    {
        public const Relation Supported_Text_Relations = Relation.EqualTo | Relation.NotEqualTo;

        public const Relation Supported_Text_And_Wildcard_Relations = Supported_Text_Relations |
            Relation.StartsWith | Relation.EndsWith | Relation.Contains | Relation.DoesNotContain;
    }
}

/*
 * Converts a single Orchestrator filter relation into the operator text used in a ServiceNow
 * encoded query. After and GreaterThan both give ">", and Since gives ">=". Any relation not
 * listed throws ArgumentException, and so does a value combining several flags, because it matches
 * no single case.
 */
using System;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.ServiceNow.Rest.Extensions
{
    public static class FilterCriteriaExtensions
    {
        public static string Operator(this Relation relation)
        {
            switch (relation)
            {
                case Relation.GreaterThan: return ">";
                case Relation.LessThan: return "<";
                case Relation.EqualsTo: return "=";
                case Relation.NotEqualTo: return "!=";
                case Relation.After: return ">";
                case Relation.Before: return "<";
                case Relation.Since: return ">=";
                case Relation.Until: return "<=";
                case Relation.StartsWith: return "STARTSWITH";
                case Relation.EndsWith: return "ENDSWITH";
                case Relation.Contains: return "LIKE";
                case Relation.NotContains: return "NOT LIKE";
                // In is sent as MATCHES_PAT, ServiceNow's pattern operator, rather than as an IN
                // list.
                case Relation.In: return "MATCHES_PAT";
                default: throw new ArgumentException("Relation not supported");
            }
        }
    }
}

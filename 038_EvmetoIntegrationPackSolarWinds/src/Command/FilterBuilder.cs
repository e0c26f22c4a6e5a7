/*
 * Turns the activity's filter criteria into Filter objects for a query. Each criterion is matched
 * to a field by display name. Its relation is mapped to an operator string, and its value is
 * converted by a handler chosen for that field. An unknown field or relation aborts the whole
 * build with an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationLibrary.SolarWinds.Data;
using Evmeto.IntegrationPack.SolarWinds.Command.FieldHandlers;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.SolarWinds.Command
{
    public class FilterBuilder
    {
        public static IList<Filter> BuildFilters(IFilterCollection activityFilters, IList<FieldInfo> fields)
        {
            var filters = new List<Filter>();

            foreach (var af in activityFilters)
            {
                // Matching is exact on DisplayName. If two fields share a display name, the first
                // one in the list is used.
                var field = fields.FirstOrDefault(f => f.DisplayName == af.Name);
                if (field == null)
                {
                    // One unmatched criterion fails the whole call, and no partial list is
                    // returned.
                    throw new ApplicationException("Cannot find field for filter '" + af.Name + "'.");
                }

                var filter = new Filter(field, GetFilterOperator(af.Relation), GetFilterValue(af, field));
                filters.Add(filter);
            }
            return filters;
        }

        private static object GetFilterValue(IFilterCriteria activityFilter, FieldInfo field)
        {
            // A value recognised as null by Filter.IsNullValue is returned as null before any
            // handler tries to convert it to the field's type.
            if (Filter.IsNullValue(activityFilter.Value.AsString()))
            {
                // e.g. required by 'is null' and 'is not null' filters
                return null;
            }

            // The factory picks a handler from the field, and that handler converts the
            // criterion's value to the field's type.
            return FieldHandlers.FieldHandlerFactory.Create(field).GetFilterValue(activityFilter);
        }

        private static string GetFilterOperator(Relation relation)
        {
            // Several relations share one operator string. Before and After become < and >, and
            // four text relations become LIKE, so the operator alone cannot tell them apart.
            switch (relation)
            {
                case Relation.Equals:
                    return "=";
                case Relation.NotEquals:
                    return "!=";
                case Relation.LessThan:
                case Relation.Before:
                    return "<";
                case Relation.LessThanOrEqualTo:
                    return "<=";
                case Relation.GreaterThan:
                case Relation.After:
                    return ">";
                case Relation.GreaterThanOrEqualTo:
                    return ">=";
                case Relation.Contains:
                case Relation.Matches:
                case Relation.BeginsWith:
                case Relation.EndsWith:
                    return "LIKE";
                case Relation.NotContains:
                case Relation.DoesNotStartWith:
                    return "NOT LIKE";
                default:
                    // Any relation not listed here throws.
                    throw new ArgumentOutOfRangeException("relation", relation, null);
            }
        }
    }
}

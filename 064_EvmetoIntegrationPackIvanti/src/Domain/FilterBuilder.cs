/*
 * Turns the activity's filter rows into Ivanti filters for a business object. Each row is matched
 * to a field by display name, its relation becomes an operator, and its value is converted through
 * the execute context for that field.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationLibrary.Ivanti.Metadata;
using Evmeto.IntegrationPack.Ivanti.Context;
using Microsoft.SystemCenter.Orchestrator.Integration;
using FilterRelation = Microsoft.SystemCenter.Orchestrator.Integration.Relation;

namespace Evmeto.IntegrationPack.Ivanti.Domain
{
    public class FilterBuilder
    {
        public static IList<IvantiFilter> Build(IExecuteContext ctx, BusinessObject businessObject)
        {
            // The list keeps the order of ActivityFilters.
            var criterias = new List<IvantiFilter>();

            foreach (IFilterCriteria activityFilter in ctx.ActivityFilters)
            {
                // Matching is exact and case-sensitive, and the first field with that display name
                // wins. A row naming no field is dropped without error, so an empty list can
                // result.
                var field = businessObject.Fields.FirstOrDefault(f => f.DisplayName == activityFilter.Name);

                if (field != null)
                {
                    criterias.Add(
                        new IvantiFilter(field)
                        {
                            Op = GetFilterOperator(activityFilter),
                            Value = GetFilterValue(ctx, field, activityFilter)
                        });
                }
            }

            return criterias;
        }

        private static object GetFilterValue(IExecuteContext ctx, Field field, IFilterCriteria activityFilter)
        {
            // Conversion is left to the context, which receives the field alongside the raw filter
            // value.
            return ctx.GetFilterValue(field, activityFilter.Value);
        }

        /// <summary>
        /// The relations the filter designer offers, onto the library's operators; any other maps to Eq.
        /// </summary>
        private static IvantiFilter.Operator GetFilterOperator(IFilterCriteria activityFilter)
        {
            switch (activityFilter.Relation)
            {
                case FilterRelation.NotEqualTo: return IvantiFilter.Operator.NotEq;
                case FilterRelation.LessThan: return IvantiFilter.Operator.Lt;
                case FilterRelation.LessThanOrEqualTo: return IvantiFilter.Operator.Lte;
                case FilterRelation.GreaterThan: return IvantiFilter.Operator.Gt;
                case FilterRelation.GreaterThanOrEqualTo: return IvantiFilter.Operator.Gte;
                default: return IvantiFilter.Operator.Eq;
            }
        }
    }
}

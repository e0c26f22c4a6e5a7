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
            var criterias = new List<IvantiFilter>();

            // Filters whose name matches no field display name are silently dropped; matching is
            // exact and case-sensitive.
            foreach (IFilterCriteria activityFilter in ctx.ActivityFilters)
            {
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

        /// <summary>
        /// Conversion of the raw filter text into a field-typed value is left to the execute
        /// context.
        /// </summary>
        private static object GetFilterValue(IExecuteContext ctx, Field field, IFilterCriteria activityFilter)
        {
            return ctx.GetFilterValue(field, activityFilter.Value);
        }

        /// <summary>
        /// Relations not listed, including Equals, map to EqualTo.
        /// </summary>
        private static IvantiFilter.Operator GetFilterOperator(IFilterCriteria activityFilter)
        {
            switch (activityFilter.Relation)
            {
                case FilterRelation.LessThan: return IvantiFilter.Operator.LessThan;
                case FilterRelation.GreaterThan: return IvantiFilter.Operator.GreaterThan;
                // Contains and DoesNotContain become Like/NotLike, and Matches/DoesNotMatch become
                // In/NotIn.
                case FilterRelation.Contains: return IvantiFilter.Operator.Like;
                case FilterRelation.DoesNotContain: return IvantiFilter.Operator.NotLike;
                case FilterRelation.Matches: return IvantiFilter.Operator.In;
                case FilterRelation.DoesNotMatch: return IvantiFilter.Operator.NotIn;
                default: return IvantiFilter.Operator.EqualTo;
            }
        }
    }
}

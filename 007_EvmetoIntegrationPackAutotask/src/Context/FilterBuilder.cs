/*
 * Turns the filters a runbook set on a query activity into Autotask Filter objects. BuildFilters
 * walks the activity filters and finds the entity field whose display name matches each one. It
 * then pairs an operator mapped from the Orchestrator relation with a value converted to the
 * field's type. Filters whose name matches no field are dropped without an error. Value conversion
 * treats a missing value and the "$NULL" marker as null, passes strings and picklist labels
 * through as text, and parses everything else with the runtime value's typed accessors.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.Common.Extensions;
using Evmeto.Common.Integration.Activity.Context2;
using Evmeto.IntegrationLibrary.Autotask.Metadata;
using Evmeto.IntegrationPack.Autotask.Domain;
using Microsoft.SystemCenter.Orchestrator.Integration;
// ReSharper disable AssignNullToNotNullAttribute

namespace Evmeto.IntegrationPack.Autotask.Context
{
    public class FilterBuilder
    {
        /// <summary>
        /// Text a runbook uses to ask for a null value; it is matched case-insensitively.
        /// </summary>
        public const string OrchestratorNull = "$NULL";

        public List<Filter> BuildFilters(IExecuteContext ctx, Entity entity)
        {
            var filters = new List<Filter>();

            foreach (var activityFilter in ctx.ActivityFilters)
            {
                // Names are compared exactly, and if two fields share a display name, the first
                // one wins.
                var field = entity.Fields.FirstOrDefault(f => f.DisplayName == activityFilter.Name);
                if (field != null)
                {
                    filters.Add(new Filter(field)
                    {
                        Op = GetFilterOperator(activityFilter),
                        Value = GetFilterValue(field, activityFilter.Value)
                    });
                }
            }

            return filters;
        }

        private static object GetFilterValue(IField field, IRuntimeValue rtv)
        {
            // A missing value and the null marker both pass null through FilterValueMapper.
            if (rtv == null)
            {
                return FilterValueMapper.ToAutotaskValue(null, field);
            }

            var filterValue = rtv.AsString();

            if (filterValue.Equals(OrchestratorNull, System.StringComparison.OrdinalIgnoreCase))
            {
                return FilterValueMapper.ToAutotaskValue(null, field);
            }
            // Strings and picklist labels pass through unparsed, including empty text.
            if (field.IsPickList ||
                    field.DataType == "string")
            {
                return FilterValueMapper.ToAutotaskValue(filterValue, field);
            }
            // Typed fields treat empty text as null instead of parsing it; this case goes through
            // InputValueMapper.
            if (filterValue.IsNullOrEmpty())
            {
                return InputValueMapper.ToAutotaskValue(null, field);
            }
            // Values are parsed by declared type. For example, "42" on an integer field is read
            // with AsInt32 and reaches the mapper as 42.
            switch (field.DataType)
            {
                case "boolean":
                    return FilterValueMapper.ToAutotaskValue(rtv.AsBoolean(), field);
                case "short":
                    return FilterValueMapper.ToAutotaskValue(rtv.AsInt16(), field);
                case "integer":
                    return FilterValueMapper.ToAutotaskValue(rtv.AsInt32(), field);
                case "long":
                    return FilterValueMapper.ToAutotaskValue(rtv.AsInt64(), field);
                case "double":
                    return FilterValueMapper.ToAutotaskValue(rtv.AsDouble(), field);
                case "decimal":
                    return FilterValueMapper.ToAutotaskValue(rtv.AsDecimal(), field);
                case "date":
                case "datetime":
                    return FilterValueMapper.ToAutotaskValue(rtv.AsDateTime(), field);
                default:
                    throw ExceptionFactory.InvalidInputType(field.DataType);
            }
        }

        /// <summary>
        /// Translates each supported relation one to one; any other relation throws
        /// AutotaskDomainException naming it.
        /// </summary>
        private static Filter.Operator GetFilterOperator(IFilterCriteria activityFilter)
        {
            switch (activityFilter.Relation)
            {
                case Relation.Equal_To:
                    return Filter.Operator.Equals;
                case Relation.Not_Equal:
                    return Filter.Operator.NotEqual;
                case Relation.Less_Than:
                    return Filter.Operator.LessThan;
                case Relation.Greater_Than:
                    return Filter.Operator.GreaterThan;
                case Relation.Less_Than_or_Equal_To:
                    return Filter.Operator.LessThanOrEqual;
                case Relation.Greater_Than_or_Equal_To:
                    return Filter.Operator.GreaterThanOrEqual;
                case Relation.Contains:
                    return Filter.Operator.Contains;
                case Relation.Not_Contain:
                    return Filter.Operator.NotContains;
                case Relation.Begins_With:
                    return Filter.Operator.BeginsWith;
                default:
                    throw new AutotaskDomainException(string.Format("Filter relation: {0} is not supported.", activityFilter.Relation));
            }
        }
    }
}

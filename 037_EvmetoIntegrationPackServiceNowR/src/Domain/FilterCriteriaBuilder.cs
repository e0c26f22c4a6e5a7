/*
 * Turns Orchestrator filter criteria into FilterDescriptors that name ServiceNow fields by
 * element. Each criterion goes through three steps: find the field by its label, map the relation
 * to a filter operator, and format the value by the field's data type. An unknown label throws
 * FieldNotFoundException, and an unsupported relation throws ArgumentException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationPack.ServiceNow.Rest.Data;
using Evmeto.IntegrationPack.ServiceNow.Rest.Exceptions;
using Evmeto.IntegrationLibrary.ServiceNow.Data;
using Evmeto.IntegrationLibrary.ServiceNow.Domain;
using Evmeto.IntegrationModule.Common;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.IntegrationLibrary.ServiceNow.Extensions;

namespace Evmeto.IntegrationPack.ServiceNow.Rest.Domain
{
    public class FilterCriteriaBuilder
    {
        private readonly IDateTimeFormatProvider _formatProvider;

        /// <summary>
        /// Filter values are formatted with SystemFormatProvider, whereas record inputs in
        /// ExecuteContext use the display format from the config.
        /// </summary>
        public FilterCriteriaBuilder()
        {
            _formatProvider = new SystemFormatProvider();
        }

        public IEnumerable<FilterDescriptor> BuildFilterCriteria(IActivityRequest request, string systemName, IList<FieldInfo> fields)
        {
            return BuildFilterCriteria(request.Filters, systemName, fields);
        }

        /// <summary>
        /// The list is built eagerly, so any lookup or mapping error is raised inside this call.
        /// The descriptors keep the order of the input criteria, and no criteria gives an empty
        /// list.
        /// </summary>
        public IEnumerable<FilterDescriptor> BuildFilterCriteria(IEnumerable<IFilterCriteria> filters, string systemName, ICollection<FieldInfo> fields)
        {
            var filterDescriptors = new List<FilterDescriptor>();
            foreach (var filterCriteria in filters)
            {
                var field = GetFieldByLabel(systemName, fields, filterCriteria.Name);
                var @operator = GetFilterOperator(filterCriteria.Relation);
                var value = GetFilterValue(field, filterCriteria);
                filterDescriptors.Add(new FilterDescriptor(field.Element, @operator, value));
            }

            return filterDescriptors;
        }

        /// <summary>
        /// Labels are compared with ==, which is exact and case-sensitive. If two fields share a
        /// label, the first one in the list wins, and a null result becomes FieldNotFoundException.
        /// </summary>
        public static FieldInfo GetFieldByLabel(string systemName, IEnumerable<FieldInfo> fields, string fieldLabel)
        {
            var result = fields.FirstOrDefault(f => f.Label == fieldLabel);
            if (result == null)
            {
                throw ExceptionFactory.FieldNotFoundException(systemName, fieldLabel);
            }

            return result;
        }

        private string GetFilterValue(FieldInfo field, IFilterCriteria filterCriteria)
        {
            var formatter = new FilterValueFormatter(_formatProvider);
            return formatter.FormatValue(field, filterCriteria.Value);
        }

        /// <summary>
        /// Before and After map to strict less-than and greater-than, while IsGreater and IsLess
        /// map to the inclusive or-equal operators. Any relation not listed here throws.
        /// </summary>
        private static FilterOperator GetFilterOperator(Relation relation)
        {
            switch (relation)
            {
                case Relation.Before:
                    return FilterOperator.LessThan;
                case Relation.After:
                    return FilterOperator.GreaterThan;
                case Relation.IsLike:
                    return FilterOperator.Contains;
                case Relation.StartsWith:
                    return FilterOperator.StartsWith;
                case Relation.EndsWith:
                    return FilterOperator.EndsWith;
                case Relation.IsNotLike:
                    return FilterOperator.DoesNotContain;
                case Relation.Matches:
                    return FilterOperator.Matches;
                case Relation.DoesNotMatch:
                    return FilterOperator.DoesNotMatch;
                case Relation.Equals:
                    return FilterOperator.EqualTo;
                case Relation.Changed:
                    return FilterOperator.Changes;
                case Relation.DoesNotEqual:
                    return FilterOperator.NotEqualTo;
                case Relation.IsGreater:
                    return FilterOperator.GreaterThanOrEqualTo;
                case Relation.IsLess:
                    return FilterOperator.LessThanOrEqualTo;
                case Relation.Empty:
                    return FilterOperator.IsEmpty;
                case Relation.IsFalse:
                    return FilterOperator.IsFalse;
                case Relation.Increases:
                    return FilterOperator.Increases;
                default:
                    throw new ArgumentException(String.Format("The relation {0} is not supported.", relation), "relation");
            }
        }
    }
}

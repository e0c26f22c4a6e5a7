/*
 * Turns the filter objects a cmdlet receives into the server-side Filter list for one command.
 * Each PSObject is parsed into a descriptor, and its field is looked up in the metadata under the
 * command name. Its operator is mapped to a Filter operator, and only pairs that IsServerFilter
 * accepts have their value converted by the input value mapper and are added. Descriptors that
 * fail that test are left out of the result without raising an error, while an operator with no
 * mapping throws.
 */
using System.Collections.Generic;
using System.Management.Automation;
using Evmeto.DalnoVik.Commands;
using Evmeto.DalnoVik.Exceptions;
using Evmeto.IntegrationLibrary.DalnoVik.Data;
using Evmeto.IntegrationLibrary.DalnoVik.Service;
using Evmeto.IntegrationModule.Common;
using FilterInfo = Evmeto.IntegrationLibrary.DalnoVik.Data.FilterInfo;

namespace Evmeto.DalnoVik.Common
{
    public class DalnoVikFilterBuilder
    {
        private readonly DalnoVikServiceConfig _config;
        private readonly DalnoVikMetadata _metadata;
        /// <summary>
        /// Command name used as the metadata key, so filter information is looked up per command.
        /// </summary>
        private readonly string _cmdName;

        public DalnoVikFilterBuilder(DalnoVikServiceConfig config, DalnoVikMetadata metadata, string cmdName)
        {
            _config = config;
            _metadata = metadata;
            _cmdName = cmdName;
        }

        public IList<Filter> BuildServerSideFilters(PSObject[] filters)
        {
            var parser = new FilterDescriptorParser();
            var filterDescriptors = parser.ParseFilters(filters);

            // Capacity is the descriptor count, which is an upper bound since rejected descriptors
            // are skipped.
            var retVal = new List<Filter>(filterDescriptors.Count);
            foreach (var fd in filterDescriptors)
            {
                var filterInfo = _metadata.GetFilter(_cmdName, fd.Name);
                // The operator is mapped before the field is checked, so an unsupported operator
                // throws even when the field name is unknown to the metadata and would otherwise
                // just be skipped.
                var evFilterOperator = GetFilterOperator(fd);

                if (IsServerFilter(filterInfo, evFilterOperator))
                {
                    var evFilterValue = GetEvFilterValue(filterInfo, fd);
                    var evFilter = new Filter(_config.UserFormatConfig, filterInfo)
                    {
                        Op = evFilterOperator,
                        Value = evFilterValue
                    };

                    retVal.Add(evFilter);
                }
            }

            return retVal;
        }

        /// <summary>
        /// After and Before share Gt and Lt with GreaterThan and LessThan; the field type decides
        /// whether values compare as dates.
        /// </summary>
        private static Filter.Operator GetFilterOperator(FilterDescriptor filterDescriptor)
        {
            switch (filterDescriptor.Operator)
            {
                case FilterOperator.EqualTo:
                    return Filter.Operator.Eq;
                case FilterOperator.NotEqualTo:
                    return Filter.Operator.NotEq;
                case FilterOperator.GreaterThan:
                case FilterOperator.After:
                    return Filter.Operator.Gt;
                case FilterOperator.GreaterThanOrEqualTo:
                    return Filter.Operator.Gte;
                case FilterOperator.LessThan:
                case FilterOperator.Before:
                    return Filter.Operator.Lt;
                case FilterOperator.LessThanOrEqualTo:
                    return Filter.Operator.Lte;
                case FilterOperator.StartsWith:
                    return Filter.Operator.StartsWith;
                case FilterOperator.EndsWith:
                    return Filter.Operator.EndsWith;
                case FilterOperator.Contains:
                    return Filter.Operator.Contains;
                case FilterOperator.DoesNotContain:
                    return Filter.Operator.DoesNotContain;
                default:
                    throw ExceptionFactory.UnsupportedFilterOperator(filterDescriptor.Operator);
            }
        }

        /// <summary>
        /// Accepts a field only if the metadata knows it, it is not a list field and an operator is
        /// set. Eq and NotEq then pass for any field, other operators pass if
        /// Filter.IsWildcardFilter accepts them, and anything left passes only on DateTime or Date
        /// fields. Example: GreaterThan on a field of type Int maps to Gt and fails the Eq and
        /// NotEq checks; unless the wildcard test accepts it, the field is not a date, so it is
        /// dropped. After on a Date field maps to the same Gt and is kept.
        /// </summary>
        private static bool IsServerFilter(FilterInfo filter, Filter.Operator op)
        {
            if (filter == null)
            {
                return false;
            }

            // We currently don't support filtering on lists.
            if (filter.FilterType == FilterInfo.FilterTypeEnum.List)
            {
                return false;
            }

            if (op == Filter.Operator.None)
            {
                return false;
            }

            if (op == Filter.Operator.Eq)
            {
                return true;
            }

            if (op == Filter.Operator.NotEq)
            {
                return true;
            }

            if (IsWildcardFilter(filter, op))
            {
                return true;
            }

            if (IsDateTimeFilter(filter))
            {
                return true;
            }

            // Other operators are unknown or not-yet-supported server filters.
            return false;
        }

        private static bool IsWildcardFilter(FilterInfo filter, Filter.Operator op)
        {
            return Filter.IsWildcardFilter(filter, op);
        }

        private static bool IsDateTimeFilter(FilterInfo filter)
        {
            // Exact, case-sensitive comparison against the two type names.
            return filter.Type == "DateTime" || filter.Type == "Date";
        }

        private object GetEvFilterValue(FieldInfo filterInfo, FilterDescriptor fd)
        {
            // A fresh mapper is built for each value with the configured user date-time format, so
            // date strings are read in that format.
            var mapper = new DalnoVikInputValueMapperIm(_config.UserDateTimeFormat);
            return mapper.ToDalnoVikValue(filterInfo, fd.Value);
        }
    }
}

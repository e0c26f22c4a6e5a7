/*
 * Turns provider field descriptions (OutputInfo) into typed activity outputs and, when asked, into
 * typed filters on the same design context. The two public entry points differ only in whether the
 * filter step runs. The output is always added first, so an unknown output type throws before any
 * filter is registered. Type names are matched as case-sensitive strings against a fixed set, and
 * a name outside it throws an ApplicationException from ExceptionFactory. The three constants
 * decide the operators: string filters get the string operator set, numbers and bools get only
 * equality, and dates get only ordering comparisons.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Evmeto.IntegrationLibrary.DalnoVik.Data;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.DalnoVik.Exceptions;

namespace Evmeto.DalnoVik.Discovery
{
    public class DalnoVikOutputDesigner
    {
        /// <summary>
        /// Every AddOutput and AddFilter call goes through this context; it is set once in the
        /// constructor and cannot be null afterwards.
        /// </summary>
        readonly IDesignContext _context;

        const FilterOperator StringFilterOperators = FilterOperator.String;
        /// <summary>
        /// Bool and all numeric filters allow only = and !=, so numbers get no range comparisons.
        /// </summary>
        const FilterOperator EqualityFilterOperators = FilterOperator.EqualTo | FilterOperator.NotEqualTo;
        /// <summary>
        /// Date filters get the four ordering operators but neither EqualTo nor NotEqualTo.
        /// </summary>
        const FilterOperator DatetimeFilterOperators = FilterOperator.GreaterThanOrEqualTo |
                                                       FilterOperator.LessThan |
                                                       FilterOperator.GreaterThan |
                                                       FilterOperator.LessThanOrEqualTo;

        public DalnoVikOutputDesigner(IDesignContext context)
        {
            _context = context ?? throw new ArgumentNullException(nameof(context));
        }
        
        /// <summary>
        /// Same as calling DesignDynamicOutput(outputInfo, true).
        /// </summary>
        public void DesignDynamicOutputAndFilter(OutputInfo outputInfo)
        {
            DesignDynamicOutput(outputInfo, true);
        }

        public void DesignDynamicOutput(OutputInfo outputInfo, bool withFilter = false)
        {
            DesignOutput(outputInfo);

            if (!withFilter)
                return;

            DesignFilter(outputInfo);
        }

        void DesignFilter(OutputInfo outputInfo)
        {
            var filterInfo = outputInfo.FilterInfo;

            // Fields marked None (no filter) or AllowedForConditionOnly get no filter. Their type is
            // not checked here, so an unknown type on them does not throw.
            if (filterInfo.FilterType != FilterInfo.FilterTypeEnum.None &&
                filterInfo.FilterType != FilterInfo.FilterTypeEnum.AllowedForConditionOnly)
            {
                // Example: a field whose FilterType is neither excluded value and whose Type is
                // "int64" gets a filter under FullName, shown as Label, typed long, with
                // EqualTo|NotEqualTo. Matching is case-sensitive, so "Int64" or "date" reach the
                // default branch and throw.
                switch (filterInfo.Type)
                {
                    case "string":
                        var stringBuilder = _context.AddFilter(filterInfo.FullName);
                        stringBuilder.WithDisplayName(filterInfo.Label);
                        stringBuilder.WithDataType(typeof(string));
                        stringBuilder.WithOperators(StringFilterOperators);

                        // Without this check, the Select in BrowserList would throw on a missing
                        // list. A present but empty list gives an empty value set.
                        if (filterInfo.ValueList != null)
                            stringBuilder.WithValues(BrowserList(filterInfo));
                        break;

                    case "bool":
                        _context.AddFilter(filterInfo.FullName)
                                .WithDisplayName(filterInfo.Label)
                                .WithDataType(typeof(bool))
                                .WithOperators(EqualityFilterOperators);
                        break;

                    case "decimal":
                        _context.AddFilter(filterInfo.FullName)
                                .WithDisplayName(filterInfo.Label)
                                .WithDataType(typeof(decimal))
                                .WithOperators(EqualityFilterOperators);
                        break;

                    case "double":
                        _context.AddFilter(filterInfo.FullName)
                                .WithDisplayName(filterInfo.Label)
                                .WithDataType(typeof(double))
                                .WithOperators(EqualityFilterOperators);
                        break;

                    case "int32":
                        _context.AddFilter(filterInfo.FullName)
                                .WithDisplayName(filterInfo.Label)
                                .WithDataType(typeof(Int32))
                                .WithOperators(EqualityFilterOperators);
                        break;

                    case "int64":
                        _context.AddFilter(filterInfo.FullName)
                                .WithDisplayName(filterInfo.Label)
                                .WithDataType(typeof(long))
                                .WithOperators(EqualityFilterOperators);
                        break;

                    case "Date":
                        _context.AddFilter(filterInfo.FullName)
                                .WithDisplayName(filterInfo.Label)
                                .WithDataType(typeof(DateTime))
                                .WithOperators(DatetimeFilterOperators);
                        break;

                    case "DateTime":
                        _context.AddFilter(filterInfo.FullName)
                                .WithDisplayName(filterInfo.Label)
                                .WithDataType(typeof(DateTime))
                                .WithOperators(DatetimeFilterOperators);
                        break;

                    default:
                        throw ExceptionFactory.InvalidFilterType(filterInfo.Type);
                }
            }
        }

        /// <summary>
        /// Projects each value's Label into a new list and sorts it with the default string
        /// comparer, which is culture-sensitive; duplicate labels are kept. Example: labels "Open",
        /// "Closed" come back as "Closed", "Open".
        /// </summary>
        static IEnumerable<string> BrowserList(FieldInfo fieldInfo)
        {
            var lovs = fieldInfo.ValueList.Select(item => item.Label).ToList();
            lovs.Sort();
            return lovs;
        }

        void DesignOutput(OutputInfo outputInfo)
        {
            // The output is added before its type is checked, so on an unknown type an untyped
            // output is already in the context when the exception is thrown.
            var activityOutputBuilder = _context.AddOutput(outputInfo.FullName)
                                                .WithDisplayName(outputInfo.Label);

            switch (outputInfo.Type)
            {
                case "string":
                    activityOutputBuilder.WithDataType(typeof(string));
                    break;
                case "bool":
                    activityOutputBuilder.WithDataType(typeof(bool));
                    break;
                case "decimal":
                    activityOutputBuilder.WithDataType(typeof(decimal));
                    break;
                case "double":
                    activityOutputBuilder.WithDataType(typeof(double));
                    break;
                case "int32":
                    activityOutputBuilder.WithDataType(typeof(Int32));
                    break;
                case "int64":
                    activityOutputBuilder.WithDataType(typeof(Int64));
                    break;
                // Both date kinds become DateTimeOffset outputs, while their filters are typed
                // DateTime.
                case "Date":
                case "DateTime":
                    activityOutputBuilder.WithDataType(typeof(DateTimeOffset));
                    break;
                default:
                    throw ExceptionFactory.InvalidOutputType(outputInfo.Type);
            }
        }
    }
}

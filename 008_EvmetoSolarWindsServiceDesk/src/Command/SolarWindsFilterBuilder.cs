/*
 * Turns PowerShell filter objects into a list of Filter name/value pairs for the service desk API.
 * Build parses the objects into descriptors and looks up each field's FilterDef on the ObjectDef.
 * DateTime and DateTimeOffset fields go to a path that adds a fixed filter, the operator filter
 * and, for one-sided comparisons, an opposite bound; every other type goes through AddFilter. Each
 * value passes through GetFilterValue, which unwraps a PSObject, converts the value to the
 * FilterDef's DataType and formats it by type: strings get wildcards or list ids, dates become
 * round-trip strings, and bools become 1/0. The constructor sets the config, the object definition
 * and the converter, and nothing else is kept between calls.
 */
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.SolarWinds.ServiceDesk.Common;
using Evmeto.SolarWinds.ServiceDesk.Library.Service;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Management.Automation;

namespace Evmeto.SolarWinds.ServiceDesk.Command
{
    public class SolarWindsFilterBuilder
    {
        private readonly ModuleConfig _moduleConfig;
        private readonly ObjectDef _objectDef;
        private readonly SolarWindsValueConverter _valueConverter;
        /// <summary>
        /// Both arguments are required. One converter is created here and reused for every value
        /// this builder formats.
        /// </summary>
        public SolarWindsFilterBuilder(ModuleConfig moduleConfig, ObjectDef objectDef)
        {
            _moduleConfig = moduleConfig ?? throw new ArgumentNullException(nameof(moduleConfig));
            _objectDef = objectDef ?? throw new ArgumentNullException(nameof(objectDef));
            _valueConverter = new SolarWindsValueConverter();
        }

        /// <summary>
        /// A null array gives an empty list. Otherwise filters are appended in descriptor order. A
        /// non-date field adds one filter per descriptor. A date field adds two filters, or three
        /// for greater-than or less-than operators.
        /// </summary>
        public IList<Filter> Build(PSObject[] psObjFilters)
        {
            IList<Filter> filters = new List<Filter>();
            if (psObjFilters == null)
            {
                return filters;
            }
            FilterDescriptorParserBase filterDescriptorParser = new FilterDescriptorParser();
            foreach (FilterDescriptor filterDesc in filterDescriptorParser.ParseFilters(psObjFilters))
            {
                // The definition's own Name, not the name the caller typed, is passed on as
                // fieldName when operator definitions are looked up.
                FieldDef fieldDef = _objectDef.GetFilterFieldDef(filterDesc.Name);
                FilterDef filterDef = fieldDef.Filter;
                // DataType is compared with the full type name string, such as "System.DateTime",
                // so the configuration must use that exact spelling for the date path to apply.
                if (filterDef.DataType == typeof(DateTime).FullName)
                {
                    AddDateTimeFilters(fieldDef.Name, filterDef, filterDesc, filters);
                    continue;
                }

                if (filterDef.DataType == typeof(DateTimeOffset).FullName)
                {
                    AddDateTimeOffsetFilters(fieldDef.Name, filterDef, filterDesc, filters);
                    continue;
                }

                AddFilter(fieldDef.Name, filterDef, filterDesc, filters);
            }
            return filters;
        }

        /// <summary>
        /// Tells GetOperatorDef whether the converted value is null or an empty string, so the
        /// chosen operator definition can depend on that. The emptiness test runs on the value
        /// after conversion and formatting.
        /// </summary>
        private void AddFilter(string fieldName, FilterDef filterDef, FilterDescriptor filterDesc, ICollection<Filter> filters)
        {
            object filterValue = GetFilterValue(filterDef, filterDesc.Operator, filterDesc.Value);
            OperatorDef opDef = filterDef.GetOperatorDef(filterDesc.Operator.ToString(), fieldName, IsNullOrEmpty(filterValue));
            filters.Add(new Filter(opDef.FilterName, filterValue));
        }

        /// <summary>
        /// An empty string counts the same as null. Any other non-null value, including 0 or false,
        /// is not empty.
        /// </summary>
        private static bool IsNullOrEmpty(object filterValue)
        {
            if (filterValue is string stringValue)
            {
                return stringValue.IsNullOrEmpty();
            }
            return filterValue == null;
        }

        private void AddDateTimeFilters(string fieldName, FilterDef filterDef, FilterDescriptor filterDesc, ICollection<Filter> filters)
        {
            // DateTime.MaxValue and MinValue are the open ends used when only one side of a range
            // is given.
            AddDateTimeFilters(fieldName, filterDef, filterDesc, filters, DateTime.MaxValue, DateTime.MinValue);
        }

        private void AddDateTimeOffsetFilters(string fieldName, FilterDef filterDef, FilterDescriptor filterDesc, ICollection<Filter> filters)
        {
            AddDateTimeFilters(fieldName, filterDef, filterDesc, filters, DateTimeOffset.MaxValue, DateTimeOffset.MinValue);
        }

        /// <summary>
        /// First adds the fixed filter with its configured FixedValue, then the filter for the
        /// requested operator. For "&gt;2023-07-12", a less-than filter with the type's MaxValue is
        /// added as well. For "&lt;2023-07-14", a greater-than filter with MinValue is added.
        /// Equals and other operators add only the first two filters. These lookups do not pass the
        /// emptiness flag that AddFilter passes.
        /// </summary>
        private void AddDateTimeFilters(string fieldName, FilterDef filterDef, FilterDescriptor filterDesc, ICollection<Filter> filters, object max, object min)
        {
            // Add the fixed part of the filter
            OperatorDef fixedOp = filterDef.GetFixedOperatorDef(fieldName);
            filters.Add(new Filter(fixedOp.FilterName, fixedOp.FixedValue));

            // For 'equals' or other operators, add the filter which implements the operator
            OperatorDef opDef = filterDef.GetOperatorDef(filterDesc.Operator.ToString(), fieldName);
            object filterValue = GetFilterValue(filterDef, filterDesc.Operator, filterDesc.Value);
            filters.Add(new Filter(opDef.FilterName, filterValue));

            if (filterDesc.Operator == FilterOperator.GreaterThanOrEqualTo || filterDesc.Operator == FilterOperator.GreaterThan)
            {
                // This includes both the opDef and max. These are to 
                // handle the case where the filter specifies a range
                // (e.g.CreatedAfter = >2023-07-12; CreatedBefore = <2023-07-14)
                OperatorDef upperBound = filterDef.GetOperatorDef(FilterOperator.LessThan.ToString(), fieldName);
                // The bound uses LessThan, not LessThanOrEqualTo, so MaxValue is formatted without
                // the one-second bump. Adding a second to MaxValue would overflow.
                object maxValue = GetFilterValue(filterDef, FilterOperator.LessThan, max);
                filters.Add(new Filter(upperBound.FilterName, maxValue));
            }

            if (filterDesc.Operator == FilterOperator.LessThan || filterDesc.Operator == FilterOperator.LessThanOrEqualTo)
            {
                // This includes both the opDef and min. These are to 
                // handle the case where the filter specifies a range
                // (e.g.CreatedAfter = >2023-07-12; CreatedBefore = <2023-07-14)
                OperatorDef lowerBound = filterDef.GetOperatorDef(FilterOperator.GreaterThan.ToString(), fieldName);
                // min travels as an object and goes through the same conversion as user values.
                // GreaterThan leaves it unbumped.
                object minValue = GetFilterValue(filterDef, FilterOperator.GreaterThan, min);
                filters.Add(new Filter(lowerBound.FilterName, minValue));
            }
        }

        /// <summary>
        /// A null value, or a PSObject wrapping null, returns null before any conversion or
        /// formatting. The FilterDef and its DataType are required even then.
        /// </summary>
        private object GetFilterValue(FilterDef filterDef, FilterOperator op, object value)
        {
            if (filterDef == null)
            {
                throw new ArgumentNullException(nameof(filterDef));
            }

            if (filterDef.DataType.IsNullOrEmpty())
            {
                throw new ArgumentNullException(nameof(filterDef.DataType));
            }

            if (value == null)
            {
                return null;
            }

            if (value is PSObject psObjectValue)
            {
                value = psObjectValue.BaseObject;
            }

            if (value == null)
            {
                return null;
            }

            // DataType is resolved by name. If Type.GetType cannot resolve it, it returns null,
            // and the overload below throws ArgumentNullException.
            Type type = Type.GetType(filterDef.DataType);
            object convertedValue = _valueConverter.Convert(value, type);
            return GetFilterValue(type, filterDef, op, convertedValue);
        }

        /// <summary>
        /// Dispatches on the resolved type to string, date or bool formatting. Any other type is
        /// returned exactly as the converter produced it.
        /// </summary>
        private object GetFilterValue(Type type, FilterDef filterDef, FilterOperator op, object value)
        {
            if (type == null)
            {
                throw new ArgumentNullException(nameof(type));
            }

            if (type == typeof(string))
            {
                return GetStringValue(filterDef, op, value);
            }

            if (type == typeof(DateTime))
            {
                return GetDateTimeValue(op, value);
            }

            if (type == typeof(DateTimeOffset))
            {
                return GetDateTimeOffsetValue(op, value);
            }

            if (type == typeof(bool))
            {
                return GetBoolValue(filterDef, value);
            }

            return value;
        }

        /// <summary>
        /// Non-string values pass through unchanged. List-id mapping takes priority, so a mapped
        /// value never gets wildcards. For "abc": Like gives "abc*", EndsWith gives "*abc", and
        /// NotLike and DoesNotEndWith both give "*abc*". Every other operator keeps "abc".
        /// </summary>
        private object GetStringValue(FilterDef filterDef, FilterOperator op, object value)
        {
            if (value is not string stringValue)
            {
                return value;
            }

            if (filterDef.ValueList?.MapNameToId ?? false)
            {
                return MapListValueToId(stringValue, filterDef);
            }

            if (op == FilterOperator.Like)
            {
                return string.Format(CultureInfo.InvariantCulture, "{0}*", stringValue);
            }

            if (op == FilterOperator.EndsWith)
            {
                return string.Format(CultureInfo.InvariantCulture, "*{0}", stringValue);
            }

            if (op == FilterOperator.NotLike || op == FilterOperator.DoesNotEndWith)
            {
                return string.Format(CultureInfo.InvariantCulture, "*{0}*", stringValue);
            }
            return stringValue;
        }

        /// <summary>
        /// Formats with the round-trip "o" pattern. With LessThanOrEqualTo, 10:00:00 is sent as
        /// 10:00:01. A value within one second of MaxValue makes the addition throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        private static object GetDateTimeValue(FilterOperator op, object value)
        {
            if (value is DateTime dateTimeValue)
            {
                if (op == FilterOperator.LessThanOrEqualTo)
                {
                    // Bump the timestamp 1 second.
                    dateTimeValue += TimeSpan.FromSeconds(1);
                }

                return dateTimeValue.ToString("o", CultureInfo.InvariantCulture);
            }
            return value;
        }

        private static object GetDateTimeOffsetValue(FilterOperator op, object value)
        {
            if (value is DateTimeOffset dateTimeValue)
            {
                if (op == FilterOperator.LessThanOrEqualTo)
                {
                    // Bump the timestamp 1 second.
                    dateTimeValue += TimeSpan.FromSeconds(1);
                }

                return dateTimeValue.ToString("o", CultureInfo.InvariantCulture);
            }
            return value;
        }

        /// <summary>
        /// NegateValue flips the bool before it is encoded. true with NegateValue set is sent as 0.
        /// Non-bool values pass unchanged.
        /// </summary>
        private static object GetBoolValue(FilterDef filterDef, object value)
        {
            if (value is bool boolValue)
            {
                if (filterDef.NegateValue)
                {
                    boolValue = !boolValue;
                }

                return boolValue ? 1 : 0;
            }
            return value;
        }

        /// <summary>
        /// Searches the named lists in order and returns the Id of the first entry whose Name
        /// equals the value exactly (case-sensitive, ordinal). If no list matches, the original
        /// string is returned.
        /// </summary>
        private object MapListValueToId(string value, FilterDef filter)
        {
            foreach (string listName in filter.ValueList.Name)
            {
                ListValueDef listValue = _moduleConfig.GetListDef(listName)
                    .Values
                    .FirstOrDefault(v => v.Name.Equals(value));
                if (listValue != null)
                {
                    return listValue.Id;
                }
            }
            return value;
        }
    }
}

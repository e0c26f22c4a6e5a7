/*
 * Turns filter descriptors parsed from PowerShell objects into key and value pairs for the
 * portal's list calls. Each key joins the resolved field name with a short operator code. Each
 * value is formatted so dates and times go out as UTC ISO 8601 text. T supplies the properties
 * whose attributes translate user-facing names into API names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using System.Reflection;
using Evmeto.AutomationPortal.Core.Data;
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;
using Newtonsoft.Json;
using Ensure = EnsureThat.Ensure;

namespace Evmeto.AutomationPortal.Internal
{
    //
    // Filter Management Summary
    // 1) Filter statements follow a 'filter.[field name].[type]=[value]' format
    //
    // 2) The field names are resolved based on the DiscoveryPropertyAttribute
    //    (its filter override, otherwise the JSON property name)
    //

    public sealed class FilterBuilder<T>
    {
        /// <summary>
        /// A null array yields an empty sequence. The Select is deferred, so Transform only runs
        /// when the result is enumerated, and so does any operator or null-value error it raises.
        /// </summary>
        public static IEnumerable<KeyValuePair<string, object>> BuildFilters(PSObject[] source)
        {
            if (source == null)
            {
                return Enumerable.Empty<KeyValuePair<string, object>>();
            }

            var parser = new FilterDescriptorParser();
            return parser.ParseFilters(source)
                .Select(Transform);
        }

        public static Exception FilterOperatorNotSupported(FilterOperator op)
        {
            return new DiscoveryException($"The filter operator '{op}' is not supported.");
        }
        
        /// <summary>
        /// Example: a TimeSpan of 14:30 becomes today's UTC date at 14:30 with a Z suffix, so a
        /// time of day is sent as a full timestamp on the current UTC day. ToUniversalTime treats a
        /// DateTime of Unspecified kind as local. Values of other types pass through unchanged.
        /// </summary>
        private static object FormatValue(object value)
        {
            Ensure.Any.IsNotNull(value, nameof(value));

            var asType = value.GetType();

            if (asType == typeof(DateTime))
            {
                var dateTimeValue = (DateTime)value;
                dateTimeValue = dateTimeValue.ToUniversalTime();
                return dateTimeValue.ToString("O", System.Globalization.CultureInfo.InvariantCulture);
            }

            if (asType == typeof(DateTimeOffset))
            {
                var dateTimeOffsetValue = (DateTimeOffset)value;
                var dateTimeValue = dateTimeOffsetValue.UtcDateTime;
                return dateTimeValue.ToString("O", System.Globalization.CultureInfo.InvariantCulture);
            }

            if (asType == typeof(TimeSpan))
            {
                var timeSpanValue = (TimeSpan)value;

                var dateTimeValue = DateTimeOffset.Now.UtcDateTime;
                dateTimeValue = dateTimeValue.Date + timeSpanValue;
                dateTimeValue = dateTimeValue.ToUniversalTime();
                return dateTimeValue.ToString("O", System.Globalization.CultureInfo.InvariantCulture);
            }

            return value;
        }

        /// <summary>
        /// After and GreaterThan share gt, and Before and LessThan share lt, so date and numeric
        /// comparisons send the same code. Any other operator throws DiscoveryException.
        /// </summary>
        private static string GetFilterOperator(FilterDescriptor filterDescriptor)
        {
            Ensure.Any.IsNotNull(filterDescriptor, nameof(filterDescriptor));

            switch (filterDescriptor.Operator)
            {
                case FilterOperator.Equal: return "eq";
                case FilterOperator.NotEqual: return "ne";

                case FilterOperator.Contains: return "contains";
                case FilterOperator.NotContains: return "notContains";

                case FilterOperator.StartsWith: return "startsWith";
                case FilterOperator.EndsWith: return "endsWith";

                case FilterOperator.After:
                case FilterOperator.GreaterThan: return "gt";

                case FilterOperator.Before:
                case FilterOperator.LessThan: return "lt";

                case FilterOperator.GreaterThanOrEqual: return "gte";
                case FilterOperator.LessThanOrEqual: return "lte";

                default:
                    {
                        throw FilterOperatorNotSupported(filterDescriptor.Operator);
                    }
            }
        }

        /// <summary>
        /// Matches a public instance property of T by name, ignoring case, but only if it carries
        /// DiscoveryPropertyAttribute; a filter override wins, then the JSON property name. A
        /// matching property with neither, or no match, leaves the name unchanged. Example:
        /// createdon against a property CreatedOn with JsonProperty("created_on") gives created_on.
        /// </summary>
        private static string ResolveFilterName(string name)
        {
            Ensure.String.IsNotNullOrEmpty(name, nameof(name));

            var allowedProperties = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance);

            foreach (var thisProperty in allowedProperties)
            {
                var discoveryPropertyAttribute = thisProperty.GetCustomAttribute<DiscoveryPropertyAttribute>();

                if (discoveryPropertyAttribute == null)
                {
                    continue;
                }

                if (thisProperty.Name.DoesNotEqual(name, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                if (discoveryPropertyAttribute.FilterOverride.IsNotNullOrEmpty())
                {
                    return discoveryPropertyAttribute.FilterOverride;
                }

                var jsonPropertyAttribute = thisProperty.GetCustomAttribute<JsonPropertyAttribute>();

                if (jsonPropertyAttribute != null)
                {
                    return jsonPropertyAttribute.PropertyName;
                }
            }

            return name;
        }

        /// <summary>
        /// Example: name CreatedOn resolving to created_on, operator After and a DateTime value
        /// give the key filter.created_on.gt, with the value as UTC ISO 8601 text.
        /// </summary>
        private static KeyValuePair<string, object> Transform(FilterDescriptor source)
        {
            var key = $"filter.{ResolveFilterName(source.Name)}.{GetFilterOperator(source)}";
            var value = FormatValue(source.Value);

            return new KeyValuePair<string, object>(key, value);
        }
    }
}

/*
 * Turns a set of filter descriptors into one advanced-search query string for a target type.
 * BuildAdvancedQuery first reflects over the type to map each property name to its query field
 * name. It then resolves every filter's name through that map and unwraps PowerShell-wrapped
 * values. Each field, operator and value goes to the Add extension, which picks the matching
 * clause on a single AdvancedSearchBuilder, and Build produces the string. An unknown filter name
 * or an unsupported operator throws DiscoveryException partway through, so no partial query is
 * ever returned.
 */
using Evmeto.HaloItsm.Core;
using Evmeto.HaloItsm.Core.Internal.Models;
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Discovery;
using System;
using System.Collections.Generic;
using System.Management.Automation;
using System.Reflection;
using System.Text.Json.Serialization;
using FilterOperator = Evmeto.IntegrationModule.Common.FilterOperator;

namespace Evmeto.HaloItsm.Discovery
{
    internal static class FilterDescriptorExtensions
    {
        /// <summary>
        /// Same as the Type overload, with typeof(T) as the target type.
        /// </summary>
        public static string BuildAdvancedQuery<T>(this IEnumerable<FilterDescriptor> source)
        {
            return source.BuildAdvancedQuery(typeof(T));
        }

        /// <summary>
        /// Maps each FilterOperator to the matching builder call (Contains and DoesNotContain, which
        /// the designer offers for text, as Like and NotLike); any other operator throws instead of
        /// being dropped silently.
        /// </summary>
        public static void Add(this AdvancedSearchBuilder builder, string filterName, FilterOperator @operator, object filterValue)
        {
            
            switch (@operator)
            {
                case FilterOperator.EqualTo:
                    builder.Add(filterName).EqualTo(filterValue);
                    break;

                case FilterOperator.NotEqualTo:
                    builder.Add(filterName).NotEqualTo(filterValue);
                    break;

                case FilterOperator.Contains:
                case FilterOperator.Like:
                    builder.Add(filterName).Like(filterValue);
                    break;

                case FilterOperator.DoesNotContain:
                case FilterOperator.NotLike:
                    builder.Add(filterName).NotLike(filterValue);
                    break;

                case FilterOperator.LessThan:
                    builder.Add(filterName).LessThan(filterValue);
                    break;

                case FilterOperator.LessThanOrEqualTo:
                    builder.Add(filterName).LessThanOrEqual(filterValue);
                    break;

                case FilterOperator.GreaterThan:
                    builder.Add(filterName).GreaterThan(filterValue);
                    break;

                case FilterOperator.GreaterThanOrEqualTo:
                    builder.Add(filterName).GreaterThanOrEqual(filterValue);
                    break;

                default:
                    throw new DiscoveryException($"The filter operator {@operator} is not supported.");
            }
        }

        /// <summary>
        /// Filters are added to one shared builder in enumeration order. The map is rebuilt by
        /// reflection on every call.
        /// </summary>
        public static string BuildAdvancedQuery(this IEnumerable<FilterDescriptor> source, Type targetType)
        {
            var filterMap = BuildFilterMap(targetType);

            var builder = new AdvancedSearchBuilder();

            foreach (var filter in source)
            {
                // Keys are C# property names, compared with the dictionary's default
                // case-sensitive comparer. For example, a filter named "SiteId" resolves, but
                // "siteid" throws, as does any property with neither attribute. A null filter name
                // makes TryGetValue throw ArgumentNullException.
                if (!filterMap.TryGetValue(filter.Name, out var fieldName))
                {
                    throw new DiscoveryException($"The filter '{filter.Name}' could not be resolved.");
                }

                // Values supplied from PowerShell can arrive wrapped in a PSObject, so the builder
                // is handed the underlying object. When BaseObject is null, the original value is
                // passed through unchanged.
                object? value = filter.Value is PSObject psObject &&
                                psObject.BaseObject != null
                    ? psObject.BaseObject
                    : filter.Value;

                builder.Add(fieldName, filter.Operator, value);
            }

            return builder.Build();
        }

        /// <summary>
        /// Values are the TicketField field name when that attribute is present, otherwise the JSON
        /// property name. Properties carrying neither attribute are left out of the map, which
        /// makes them unfilterable.
        /// </summary>
        private static IDictionary<string, string> BuildFilterMap(Type targetType)
        {
            Dictionary<string, string> filterMap = new Dictionary<string, string>();

            foreach (var property in targetType.GetProperties())
            {
                var ticketFieldAttribute = property.GetCustomAttribute<TicketFieldAttribute>();
                
                if (ticketFieldAttribute != null)
                {
                    // Indexer assignment means a repeated property name overwrites the earlier
                    // entry instead of throwing.
                    filterMap[property.Name] = ticketFieldAttribute.FieldName;
                }
                else
                {
                    var jsonName = property.GetCustomAttribute<JsonPropertyNameAttribute>();
                    if (jsonName != null)
                    {
                        filterMap[property.Name] = jsonName.Name;
                    }
                }
            }

            return filterMap;
        }
    }
}

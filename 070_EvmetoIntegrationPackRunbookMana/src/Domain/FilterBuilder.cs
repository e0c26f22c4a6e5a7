/*
 * Turns the filter criteria that Orchestrator passes to an activity into Filter objects for the
 * service API, with attributes on the entity type's public properties as the mapping. A
 * criterion's name is matched to a property whose ActivityFilterAttribute has the same name. That
 * property's ApiFilterAttribute then supplies the API field name and the value type. Build walks
 * the criteria once and skips pattern operators and properties without an API attribute. Each
 * accepted filter is appended to one list, which AddFilter can also extend.
 */
using EnsureThat;
using Evmeto.IntegrationPack.RunbookManagement.Data;
using Evmeto.IntegrationPack.RunbookManagement.Service;
using Microsoft.SystemCenter.Orchestrator.Integration;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Evmeto.IntegrationPack.RunbookManagement.Domain
{
    public class FilterBuilder
    {
        private readonly Type _entityType;
        private readonly IFilterCollection _filterCollection;
        /// <summary>
        /// Shared by Build and AddFilter and returned by reference, so calling Build twice appends
        /// the same criteria a second time.
        /// </summary>
        private readonly IList<Filter> _filters = new List<Filter>();

        public FilterBuilder(Type entityType, IFilterCollection filterCollection)
        {
            _entityType = entityType;
            _filterCollection = filterCollection;
        }

        public IList<Filter> Build()
        {
            // With no criteria, the list comes back holding only filters added through AddFilter.
            if (_filterCollection == null)
            {
                return _filters;
            }

            foreach (var filterCriteria in _filterCollection)
            {
                if (HasApiFilter(filterCriteria))
                {
                    var filter = new Filter(
                        GetFilterName(filterCriteria),
                        GetFilterOperator(filterCriteria),
                        GetFilterType(filterCriteria),
                        GetFilterValue(filterCriteria));

                    AddFilter(filter);
                }
            }

            return _filters;
        }

        public void AddFilter(Filter filter)
        {
            _filters.Add(filter);
        }

        /// <summary>
        /// Pattern operators are never sent to the API, and they return false before any reflection
        /// runs. A name with no matching property throws from GetFilterProperty rather than
        /// returning false.
        /// </summary>
        private bool HasApiFilter(IFilterCriteria filterCriteria)
        {
            var filterOperator = GetFilterOperator(filterCriteria);

            switch (filterOperator)
            {
                case Filter.Operator.MatchesPattern:
                case Filter.Operator.DoesNotMatchPattern:
                    return false;
            }

            return GetApiFilterAttribute(filterCriteria.Name) != null;
        }

        private string GetFilterName(IFilterCriteria filterCriteria)
        {
            return GetApiFilterAttribute(filterCriteria.Name).Name;
        }

        private Filter.Type GetFilterType(IFilterCriteria filterCriteria)
        {
            return GetApiFilterAttribute(filterCriteria.Name).Type;
        }

        private static Filter.Operator GetFilterOperator(IFilterCriteria filterCriteria)
        {
            // Relation is cast by number, so both enums must keep the same underlying values.
            return (Filter.Operator)filterCriteria.Relation;
        }

        private object GetFilterValue(IFilterCriteria filterCriteria)
        {
            var type = GetFilterType(filterCriteria);

            // Guid values are read as strings, like String. A missing Value yields null for every
            // type through the null-conditional operator.
            switch (type)
            {
                case Filter.Type.Guid:
                case Filter.Type.String:
                    return filterCriteria.Value?.AsString();
                case Filter.Type.Bool:
                    return filterCriteria.Value?.AsBoolean();
                case Filter.Type.DateTime:
                    return filterCriteria.Value?.AsDateTime();
                case Filter.Type.Int:
                    return filterCriteria.Value?.AsInt32();
                default:
                    throw new InvalidActivityException($"Filter type {type} is not supported.");
            }
        }

        private ApiFilterAttribute GetApiFilterAttribute(string filterName)
        {
            // Returns null when the property has no ApiFilterAttribute. GetFilterName and
            // GetFilterType rely on HasApiFilter having checked this first.
            return (ApiFilterAttribute) GetFilterProperty(filterName).GetCustomAttribute(typeof(ApiFilterAttribute));
        }

        private PropertyInfo GetFilterProperty(string filterName)
        {
            // EnsureThat throws when no entity type was given.
            Ensure.That(_entityType).IsNotNull();

            var properties = _entityType.GetProperties(BindingFlags.Public | BindingFlags.Instance);

            foreach (var property in properties)
            {
                var filterAttribute = (ActivityFilterAttribute) property.GetCustomAttribute(typeof(ActivityFilterAttribute));

                // The comparison is ordinal, so case must match exactly. The first matching
                // property in reflection order wins.
                if (string.Equals(filterAttribute?.Name, filterName, StringComparison.Ordinal))
                {
                    return property;
                }
            }

            throw new InvalidActivityException(
                $"Cannot find {_entityType.Name} property with filter {filterName}.");
        }
    }
}

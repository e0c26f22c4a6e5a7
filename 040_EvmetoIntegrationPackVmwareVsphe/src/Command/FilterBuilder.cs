using System;
using System.Collections.Specialized;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;
using Evmeto.IntegrationPack.Vmware.Vsphere.Activities.ActivityData;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Command
{
    /// <summary>
    /// Build Activity filters.
    /// </summary>
    /// <typeparam name="T">Activity Data that describes the criteria.</typeparam>
    public class FilterBuilder<T>
    {
        private readonly IFilterCollection _filters;

        /// <summary>
        /// Constructs a new instance.
        /// </summary>
        /// <param name="filters">Orchestrator filters.</param>
        public FilterBuilder(IFilterCollection filters)
        {
            _filters = filters;
        }

        /// <summary>
        /// Build filters to retrieve only items filtered on the given criteria.
        /// </summary>
        /// <returns>Orchestrator filters.</returns>
        public NameValueCollection Build()
        {
            // One entry per field name; a second filter on the same field is rejected rather than
            // combined.
            var vSphereFilters = new NameValueCollection();

            foreach (IFilterCriteria filter in _filters)
            {
                if (Exclude(filter))
                {
                    continue;
                }

                var fieldName = GetInternalName(filter.Name);
                var vSphereFilter = CreateVsphereFilter(filter, fieldName);

                // The duplicate check runs before the add. NameValueCollection.Add would otherwise
                // join both values under one key.
                ValidateFilter(fieldName, vSphereFilters);

                // Filter is cast to string by its own conversion operator, so the value stored is
                // the string form of the whole filter.
                vSphereFilters.Add(fieldName, (string) vSphereFilter);
            }

            return vSphereFilters;
        }

        private Filter CreateVsphereFilter(IFilterCriteria filter, string internalName)
        {
            var filterOp = GetFilterOperator(filter.Relation);
            var filterType = GetInternalType(filter.Name);

            // The filter value always has to be passed as string. The underlying library knows how to cast types.
            string filterValue = GetFilterValue(filter);

            return new Filter(internalName, filterOp, filterValue, filterType);
        }

        /// <summary>
        /// A linear scan over the keys; filter lists are short, so the cost is small.
        /// </summary>
        private static void ValidateFilter(string fieldName, NameObjectCollectionBase vSphereFilters)
        {
            foreach (var name in vSphereFilters.Keys)
            {
                // Ordinal, case-sensitive comparison: "Name" and "name" count as different filters
                // here.
                if ((string) name != fieldName)
                {
                    continue;
                }

                const string errorMsg =
                    "Filter '{0}' has already been specified. Filters cannot contain multiple filters " +
                    "with the same name.";

                throw new ApplicationException(string.Format(errorMsg, fieldName));
            }
        }

        /// <summary>
        /// Subclasses override this to drop filters that are applied somewhere else.
        /// </summary>
        protected virtual bool Exclude(IFilterCriteria filter)
        {
            return false;
        }

        private static string GetFilterValue(IFilterCriteria filter)
        {
            return filter.Value.AsString();
        }

        protected virtual string GetInternalName(string displayName)
        {
            return ActivityData.GetInternalName<T>(displayName);
        }      
        
        protected virtual Type GetInternalType(string displayName)
        {
            return ActivityData.GetInternalType<T>(displayName);
        }

        /// <summary>
        /// Only these six relations map. DoesNotMatch, GreaterThan, LessThan, DoesNotContain and the rest throw
        /// ArgumentException even when an activity offers them in its design.
        /// </summary>
        private static Filter.Operator GetFilterOperator(Relation filterRelation)
        {
            switch (filterRelation)
            {
                case Relation.EqualTo:
                    return Filter.Operator.Eq;

                case Relation.NotEqualTo:
                    return Filter.Operator.NotEq;

                case Relation.Matches:
                    return Filter.Operator.Matches;

                case Relation.StartsWith:
                    return Filter.Operator.StartsWith;

                case Relation.EndsWith:
                    return Filter.Operator.EndsWith;

                case Relation.Contains:
                    return Filter.Operator.Contains;

                default:
                    throw new ArgumentException(string.Format("Unsupported filter relation {0}.", filterRelation));
            }
        }
    }
}

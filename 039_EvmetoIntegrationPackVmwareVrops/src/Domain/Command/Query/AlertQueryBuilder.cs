/*
 * Turns user filters into an AlertQuery by passing each filter through a fixed set of
 * name-to-property mappings. Type and Subtype names are then resolved into ids through an
 * AlertTypeMapper. The mapper comes either from a type list given at construction or from a
 * delegate called on the first Build, which lets callers load types after building.
 * AddDateTimeFilterRange lets callers add a time window outside the user filters.
 */
using Evmeto.Common.Extensions;
using Evmeto.IntegrationLibrary.Vmware.Vrops.Model;
using Microsoft.SystemCenter.Orchestrator.Integration;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evmeto.IntegrationPack.Vmware.Vrops.Domain.Command.Query
{
    public class AlertQueryBuilder : QueryBuilderBase
    {
        /// <summary>
        /// Set in the list constructor, or on the first Build when built from the delegate. It is
        /// never rebuilt after that.
        /// </summary>
        private AlertTypeMapper _alertTypeMapper;

        // Used for async routines, delegate will be invoked before the call to the alert service to ensure
        // any new alertTypes are captured.
        private readonly Func<IList<VropsAlertType>> _getAlertTypes;

        public AlertQueryBuilder(IFilterCollection filters, IList<VropsAlertType> alertTypes) : base(filters)
        {
            _alertTypeMapper = CreateAlertTypeMapper(alertTypes);
        }

        /// <summary>
        /// Leaves the mapper null, so Build calls the delegate exactly once per builder instance.
        /// </summary>
        public AlertQueryBuilder(IFilterCollection filters, Func<IList<VropsAlertType>> getAlertTypes) : base(filters)
        {
            _getAlertTypes = getAlertTypes;
        }

        /// <summary>
        /// Each call returns a new AlertQuery, but the type mapper is shared across calls.
        /// </summary>
        public AlertQuery Build()
        {
            // Use delegate to create alert type mapper
            if (_alertTypeMapper == null)
            {
                _alertTypeMapper = CreateAlertTypeMapper(_getAlertTypes);
            }

            var query = new AlertQuery();

            // Type and Subtype are not in these mappings because their names need id lookups,
            // which happen after the loop.
            foreach (var f in Filters)
            {
                AddEqualToFilter(f, "Active Only", "ActiveOnly", query, typeof(AlertQuery), false);
                AddEqualToFilter(f, "Alert ID", "AlertId", query, typeof(AlertQuery), true);
                AddContainsFilter(f, "Alert Definition", "AlertDefinition", query, typeof(AlertQuery), false);
                AddEqualToFilter(f, "Alert Definition ID", "AlertDefinitionId", query, typeof(AlertQuery), true);
                AddEqualToFilter(f, "Alert Impact", "AlertImpact", query, typeof(AlertQuery), true);
                AddEqualToFilter(f, "Alert Level", "AlertLevel", query, typeof(AlertQuery), true);
                AddEqualToFilter(f, "Control State", "ControlState", query, typeof(AlertQuery), true);
                AddEqualToFilter(f, "Owner ID", "OwnerId", query, typeof(AlertQuery), false);
                AddContainsFilter(f, "Owner Name", "OwnerName", query, typeof(AlertQuery), false);
                AddEqualToFilter(f, "Status", "Status", query, typeof(AlertQuery), true);
                AddDatetimeFilter(f, "Cancel Time UTC", "CancelTimeRange", query, typeof(AlertQuery));
                AddDatetimeFilter(f, "Start Time UTC", "StartTimeRange", query, typeof(AlertQuery));
                AddDatetimeFilter(f, "Update Time UTC", "UpdateTimeRange", query, typeof(AlertQuery));
            }

            AddAlertTypeAndSubtypeFilter(query);

            return query;
        }

        private static AlertTypeMapper CreateAlertTypeMapper(IList<VropsAlertType> alertTypes)
        {
            return new AlertTypeMapper(alertTypes);
        }

        /// <summary>
        /// A null delegate only throws here, on the first Build, and only when the delegate
        /// constructor was used.
        /// </summary>
        private static AlertTypeMapper CreateAlertTypeMapper(Func<IList<VropsAlertType>> getAlertTypes)
        {
            if (getAlertTypes == null)
            {
                throw new ArgumentNullException(nameof(getAlertTypes));
            }
            return CreateAlertTypeMapper(getAlertTypes());
        }

        /// <summary>
        /// Only an EqualTo relation is accepted for Type and for Subtype. Every subtype name is
        /// resolved under every type name. For example, Type "A,B" with Subtype "x" gives two
        /// entries: A with the id of A/x, and B with the id of B/x.
        /// </summary>
        private void AddAlertTypeAndSubtypeFilter(AlertQuery query)
        {
            var typeFilter = Filters.FirstOrDefault(f => f.Name.Equals("Type", System.StringComparison.Ordinal));
            var subtypeFilter = Filters.FirstOrDefault(f => f.Name.Equals("Subtype", System.StringComparison.Ordinal));

            // Covers a missing Type filter, a null value, and an empty string.
            if (typeFilter == null || typeFilter.Value?.AsString() == null || typeFilter.Value.AsString().IsNullOrEmpty())
            {
                // A non-empty Subtype without a Type is rejected rather than ignored.
                if (subtypeFilter != null && subtypeFilter.Value?.AsString().IsNullOrEmpty() == false)
                {
                    throw new VropsDomainException("You must specify a Type filter when Subtype filter is specified.");
                }
                return;
            }

            if (typeFilter.Relation != Relation.EqualTo)
            {
                throw ExceptionFactory.InvalidFilterOperatorEx("Type", Relation.EqualTo);
            }
            var alertTypeSubtypes = new List<AlertTypeSubtype>();
            foreach (var typeName in typeFilter.Value.AsString().Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries)
                .Select(s => s.Trim()).ToList())
            {
                var alertTypeSubtype = new AlertTypeSubtype
                {
                    Type = _alertTypeMapper.GetTypeId(typeName)
                };
                alertTypeSubtypes.Add(alertTypeSubtype);
                // A Subtype filter that is present but empty splits into nothing, so that entry's
                // Subtype stays null.
                if (subtypeFilter != null)
                {
                    if (subtypeFilter.Relation != Relation.EqualTo)
                    {
                        throw ExceptionFactory.InvalidFilterOperatorEx("Subtype", Relation.EqualTo);
                    }
                    foreach (var subtypeName in subtypeFilter.Value.AsString().Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries)
                        .Select(s => s.Trim()).ToList())
                    {
                        if (alertTypeSubtype.Subtype == null)
                        {
                            alertTypeSubtype.Subtype = new List<int>();
                        }
                        alertTypeSubtype.Subtype.Add(_alertTypeMapper.GetSubtypeId(typeName, subtypeName));
                    }
                }
            }
            // A Type value made only of commas gives no entries, and the query is left without a
            // type restriction.
            if (alertTypeSubtypes.Count > 0)
            {
                query.AlertTypeSubtype = alertTypeSubtypes;
            }
        }

        /// <summary>
        /// Maps the three date filter display names to their query property names. Any other name
        /// throws VropsDomainException.
        /// </summary>
        public void AddDateTimeFilterRange(AlertQuery query, string filterName, DateTimeOffset startTime, DateTimeOffset endTime)
        {
            string alertQuerySetting;

            switch (filterName)
            {
                case "Start Time UTC":
                    alertQuerySetting = "StartTimeRange";
                    break;
                case "Update Time UTC":
                    alertQuerySetting = "UpdateTimeRange";
                    break;
                case "Cancel Time UTC":
                    alertQuerySetting = "CancelTimeRange";
                    break;

                default:
                    throw new VropsDomainException($"Invalid filter name {filterName} specified for datetime filter range.");
            }

            AddDatetimeFilterRange(filterName, alertQuerySetting, query, typeof(AlertQuery), startTime, endTime);
        }
    }
}

/*
 * Designs the alert lookup activity as a chain of cascading choices: Search By decides whether a
 * Time Range choice appears, and Time Range decides whether Custom Time Range appears. The three
 * answers then decide which input parameters are added, and Search By alone decides whether
 * outputs carry filters. Outputs come from the alert field list, with the resource-type filter
 * filled from the service provider. GetAzureAlertFinalizer reads the same property names and
 * values, so strings such as "Alert ID" and "Filters" must agree between the two classes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.Azure.Monitor.Common;
using AzureObject = Evmeto.Azure.Monitor.Common.AzureObject;
using Strings = Evmeto.Azure.Monitor.Common.Strings;
using Evmeto.Azure.Monitor.Discovery.Exceptions;
using Evmeto.Azure.Infrastructure.Integration.Data;
using static Evmeto.Azure.Monitor.Discovery.Extensions.DesignContextExtensions;

namespace Evmeto.Azure.Monitor.Discovery.Gateway
{
    public class GetAzureAlertDesigner : AzureActivityDesigner
    {
        public GetAzureAlertDesigner(IDesignContext context, IAzureServiceProvider provider) : base(context, provider)
        {
        }

        /// <summary>
        /// Recomputed on every access from the alert sort fields; First() on it throws
        /// InvalidOperationException if that list is empty.
        /// </summary>
        private static IEnumerable<string> SortByOptions => AzureObject.AzureAlertInfo.SortFields.Select(f => f.Label);
        private static readonly IEnumerable<string> SearchByOptions = Strings.SearchByOptionsGetAlert.List;
        private static readonly IEnumerable<string> YesNoOptions = Strings.YesNoOptions.List;
        private static readonly IEnumerable<string> TimeRangeOptions = Strings.TimeRangeOptions.List;

        private const string Yes = "Yes";
        private const string No = "No";
        private const string AlertId = "Alert ID";

        /// <summary>
        /// Order matters: each step uses the previous step's result, and a false result from an
        /// earlier step suppresses the later choices.
        /// </summary>
        public override void DesignActivity()
        {
            var searchBy = DesignSearchBy();
            var timeRange = DesignTimeRange(searchBy);
            var customTimeRange = DesignCustomTimeRange(timeRange);

            DesignParams(searchBy, timeRange, customTimeRange);
            DesignOutputs(searchBy);
        }

        private string DesignSearchBy()
        {
            // Defaults to "Alert ID" on first design or when the stored value is empty; no
            // dependency is passed, so a stored non-empty choice is kept.
            var searchBy = Context.GetSelectionOrDefault("Search By", AlertId);

            Context.AddDiscovery("Search By")
                .WithValues(SearchByOptions)
                .WithValue(searchBy);

            return searchBy;
        }

        private bool DesignTimeRange(string searchBy)
        {
            if (searchBy != "Filters")
            {
                return false;
            }

            var timeRange = Context.GetSelectionOrDefault("Time Range", No);

            Context.AddDiscovery("Time Range")
                .WithValues(YesNoOptions)
                .WithValue(timeRange);

            // Only the exact string "Yes" counts as true; any other stored value behaves like
            // "No".
            return timeRange == Yes;
        }

        private bool DesignCustomTimeRange(bool timeRange)
        {
            if (!timeRange)
            {
                return false;
            }

            // Defaults to "Yes", so switching Time Range to Yes first offers explicit start and
            // end times.
            var customTimeRange = Context.GetSelectionOrDefault("Custom Time Range", Yes);

            Context.AddDiscovery("Custom Time Range")
                .WithValues(YesNoOptions)
                .WithValue(customTimeRange);

            return customTimeRange == Yes;
        }

        private void DesignParams(string searchBy, bool timeRange, bool customTimeRange)
        {
            Context.AddParameter("Connection")
                .WithDataType(typeof(Hashtable))
                .IsMandatory(true);

            if (searchBy == AlertId)
            {
                Context.AddParameter("AlertId")
                    .WithDisplayName(AlertId)
                    .WithDataType(typeof(string))
                    .IsMandatory(true);
                return;
            }

            // Any Search By value other than "Alert ID" or "Filters" stops design here with a
            // DiscoveryException, after Connection has already been added.
            if (searchBy != "Filters")
            {
                throw ExceptionFactory.InvalidOptionEx("Search By", searchBy);
            }

            // customTimeRange can be true only when timeRange is, so it is tested first; when Time
            // Range is "No", neither time parameter is added.
            if (customTimeRange)
            {
                // Defaults use local time: with an end of noon today, the start default is noon
                // ten days earlier.
                var endDateTime = DateTime.Now;
                var startDateTime = endDateTime - TimeSpan.FromDays(10);

                Context.AddParameter("Start")
                    .WithDisplayName("Start Time")
                    .WithDataType(typeof(DateTime))
                    .WithDefaultValue(startDateTime)
                    .IsMandatory(true);
                Context.AddParameter("End")
                    .WithDisplayName("End Time")
                    .WithDataType(typeof(DateTime))
                    .WithDefaultValue(endDateTime)
                    .IsMandatory(true);
            }
            else if (timeRange)
            {
                Context.AddParameter("TimeRange")
                    .WithDisplayName("Time Range")
                    .WithDataType(typeof(string))
                    .WithValues(TimeRangeOptions)
                    .WithDefaultValue(TimeRangeOptions.First())
                    .IsMandatory(true);
            }

            Context.AddParameter("SortBy")
                .WithDisplayName("Sort By")
                .WithDataType(typeof(string))
                .WithValues(SortByOptions)
                .WithDefaultValue(SortByOptions.First());

            Context.AddParameter("Ascending")
                .WithDisplayName("Ascending")
                .WithDataType(typeof(bool))
                .WithDefaultValue(false);
        }

        private void DesignOutputs(string searchBy)
        {
            // Filters are attached only for the Filters search; an ID lookup gets plain outputs.
            DesignDynamicOutputs(AzureAlertFields, withFilters: searchBy == "Filters");
        }

        private IEnumerable<FieldInfo> AzureAlertFields
        {
            get
            {
                var fields = AzureObject.AzureAlertInfo.Fields.ToList();

                // Calls the provider on every access; after the first fetch for a subscription,
                // the list comes from its cache.
                AddFilterValues(fields, "TargetResourceType", Provider.GetResourceTypes());

                return fields;
            }
        }

        /// <summary>
        /// Throws if no field has the given name. Values already present are kept only when they
        /// match the given ones; the list's filter objects are shared, so an assignment persists
        /// across calls.
        /// </summary>
        private static void AddFilterValues(IEnumerable<FieldInfo> fields, string name, IEnumerable<string> filterValues)
        {
            var filter = fields.First(f => f.Name == name).Filter;
            if (filter.Values != null && filter.Values.SequenceEqual(filterValues))
            {
                return;
            }

            filter.Values = filterValues;
        }
    }
}

/*
 * Builds the design-time surface of an activity that fetches Azure alerts, either by a single ID
 * or by filters. DesignActivity collects three chained discovery choices, where each later choice
 * only appears when the earlier one enables it. It then derives the parameter list and the dynamic
 * outputs from those choices. The output fields get their TargetResourceType filter values from
 * the service provider.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Evmeto.Azure.Infrastructure.Integration.Data;
using Evmeto.Azure.Monitor.Common;
using Evmeto.Azure.Monitor.Exceptions;
using Evmeto.Azure.Monitor.Extensions;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Azure.Monitor.Discovery
{
    public class GetAzureAlertDesigner : AzureActivityDesigner
    {
        #region Constants 

        /// <summary>
        /// These constants are compared against raw selection strings from the context, and AlertId
        /// is also the default Search By choice and the display name of the ID parameter.
        /// </summary>
        private const string Yes = "Yes";
        private const string No = "No";
        private const string AlertId = "Alert ID";

        private static readonly IEnumerable<string> SearchByOptions = Strings.SearchByOptionsGetAlert.List;
        private static readonly IEnumerable<string> YesNoOptions = Strings.YesNoOptions.List;
        private static readonly IEnumerable<string> TimeRangeOptions = Strings.TimeRangeOptions.List;
        #endregion

        public GetAzureAlertDesigner(IDesignContext context, IAzureServiceProvider provider) : base(context, provider)
        {
        }

        public override void DesignActivity()
        {
            // Order matters because each choice gates the next: Time Range is false unless
            // searching by Filters, and Custom Time Range is false unless Time Range is Yes.
            var searchBy = DesignSearchBy();
            var timeRange = DesignTimeRange(searchBy);
            var customTimeRange = DesignCustomTimeRange(timeRange);

            DesignParams(searchBy, timeRange, customTimeRange);
            DesignOutputs(searchBy);
        }

        private string DesignSearchBy()
        {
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

            return timeRange == Yes;
        }

        private bool DesignCustomTimeRange(bool timeRange)
        {
            if (!timeRange)
            {
                return false;
            }

            // Unlike Time Range, this choice defaults to Yes, so turning Time Range on first shows
            // the Start and End pickers.
            var customTimeRange = Context.GetSelectionOrDefault("Custom Time Range", Yes);
            Context.AddDiscovery("Custom Time Range")
                .WithValues(YesNoOptions)
                .WithValue(customTimeRange);

            return customTimeRange == Yes;
        }

        private void DesignParams(string searchBy, bool timeRange, bool customTimeRange)
        {
            // Connection is added before the search mode is checked, so it is already present when
            // an unknown mode makes the method throw.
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

            if (searchBy != "Filters")
            {
                throw ExceptionFactory.InvalidOptionEx("Search By", searchBy);
            }

            // A custom range takes precedence over the preset list, and with neither only the
            // sorting parameters follow; for example, Filters with Time Range Yes and Custom No
            // yields Connection, TimeRange, SortBy and Ascending.
            if (customTimeRange)
            {
                var now = DateTime.Now;
                // Start defaults to ten days before the current local time and End to now, and
                // both defaults are fixed when the design runs, not when the activity executes.
                var monthAgo = now - TimeSpan.FromDays(10);
                Context.AddParameter("Start")
                    .WithDisplayName("Start Time")
                    .WithDataType(typeof(DateTime))
                    .WithDefaultValue(monthAgo)
                    .IsMandatory(true);
                Context.AddParameter("End")
                    .WithDisplayName("End Time")
                    .WithDataType(typeof(DateTime))
                    .WithDefaultValue(now)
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

            // SortBy and Ascending are optional, and SortBy defaults to the first sort field's
            // label, so First throws if the sort field list is empty.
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
            // The flag passed to DesignDynamicOutputs is true only for the Filters search mode.
            DesignDynamicOutputs(AzureAlertFields, searchBy == "Filters");
        }

        #region Helpers

        private IEnumerable<FieldInfo> AzureAlertFields
        {
            get
            {
                // ToList gives a new list on each access, and the resource types are fetched from
                // the provider every time this property is read.
                var fields = AzureObject.AzureAlertInfo.Fields.ToList();
                AddFilterValues(fields, "TargetResourceType", Provider.GetResourceTypes());
                return fields;
            }
        }

        private static void AddFilterValues(IEnumerable<FieldInfo> fields, string name, IEnumerable<string> filterValues)
        {
            // First throws if no field has the given name, so a TargetResourceType field must
            // exist in the alert field list.
            var filter = fields.First(f => f.Name == name).Filter;

            // Skip if the same values are already specified
            if (filter.Values != null && filter.Values.SequenceEqual(filterValues))
            {
                return;
            }

            filter.Values = filterValues;
        }

        private static IEnumerable<string> SortByOptions => AzureObject.AzureAlertInfo.SortFields.Select(f => f.Label);

        #endregion
    }
}

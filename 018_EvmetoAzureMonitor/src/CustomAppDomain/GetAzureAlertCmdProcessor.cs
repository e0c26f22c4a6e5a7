/*
 * Fetches Azure alerts and returns them as PSObject rows. A caller chains the With methods to
 * store a service config, alert IDs, a time range, filters and sort settings, then calls
 * ProcessCmd with a parameter set name that picks the query path. Lookup by ID calls the alert
 * service once per ID and ignores every other setting. The other paths build one
 * AzureAlertQueryInfo with filters and sort, add a time range where chosen, and run a single
 * query. Any failure comes back as an AzureServiceException.
 */
using Evmeto.Azure.Infrastructure.Integration.Data;
using Evmeto.Azure.Infrastructure.Integration.Exceptions;
using Evmeto.Azure.Infrastructure.Integration.Service;
using Evmeto.Azure.Monitor.Common;
using AzureObject = Evmeto.Azure.Monitor.Common.AzureObject;
using Evmeto.Azure.Monitor.Common.Strings;
using Evmeto.IntegrationModule.Common.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;

namespace Evmeto.Azure.Monitor.CustomAppDomain
{
    public class GetAzureAlertCmdProcessor : CommandProcessorBase
    {
        private string[] _alertIds;
        private string _timeRange;
        /// <summary>
        /// Both stay at DateTime.MinValue when WithCustomTimeRange is never called, and only the
        /// CustomTimeRange path reads them.
        /// </summary>
        private DateTime _start;
        private DateTime _end;
        private PSObject[] _filters;
        private string _sortBy;
        /// <summary>
        /// Defaults to false, so a sort column given without WithAscending sorts descending.
        /// </summary>
        private bool _ascending;

        /// <summary>
        /// Only this With method touches the base class, creating the AlertService that every query
        /// path below calls.
        /// </summary>
        public GetAzureAlertCmdProcessor WithServiceConfig(AzureServiceConfig serviceConfig)
        {
            CreateAlertService(serviceConfig);
            return this;
        }

        public GetAzureAlertCmdProcessor WithAlertId(string[] alertIds)
        {
            _alertIds = alertIds;
            return this;
        }

        public GetAzureAlertCmdProcessor WithTimeRange(string timeRange)
        {
            _timeRange = timeRange;
            return this;
        }

        public GetAzureAlertCmdProcessor WithCustomTimeRange(DateTime start, DateTime end)
        {
            _start = start;
            _end = end;
            return this;
        }

        public GetAzureAlertCmdProcessor WithFilters(PSObject[] filters)
        {
            _filters = filters;
            return this;
        }

        public GetAzureAlertCmdProcessor WithSortBy(string sortBy)
        {
            _sortBy = sortBy;
            return this;
        }

        public GetAzureAlertCmdProcessor WithAscending(bool ascending)
        {
            _ascending = ascending;
            return this;
        }

        public List<PSObject> ProcessCmd(string paramSetName)
        {
            try
            {
                // A null or unknown name, ParamSet.Default included, reaches the default branch,
                // which applies filters and sort but sets no time range.
                switch (paramSetName)
                {
                    case ParamSet.GetById:
                        return GetAlertsById();

                    case ParamSet.TimeRange:
                        return GetAlerts(_timeRange);

                    case ParamSet.CustomTimeRange:
                        return GetAlerts(_start, _end);

                    default:
                        return GetAlerts();
                }
            }
            catch (Exception ex)
            {
                // Only the original exception's type name and message are copied into the new
                // message; the original is not attached as an inner exception.
                throw new AzureServiceException("An error occurred when retrieving alerts. " + ex.GetType().FullName + ": " + ex.Message);
            }
        }

        private List<PSObject> GetAlertsById()
        {
            // One service call per ID, with results kept in the given order; a null _alertIds
            // throws here and ProcessCmd rewraps the error.
            return _alertIds
                .Select(id => AlertService.GetAlert(id))
                .Select(ToPsObject)
                .ToList();
        }

        private List<PSObject> GetAlerts(string timeRange)
        {
            var queryInfo = CreateQueryInfo();
            queryInfo.SetTimeRange(timeRange);
            return GetAlerts(queryInfo);
        }

        private List<PSObject> GetAlerts(DateTime start, DateTime end)
        {
            var queryInfo = CreateQueryInfo();
            queryInfo.SetTimeRange(start, end);
            return GetAlerts(queryInfo);
        }

        private List<PSObject> GetAlerts()
        {
            return GetAlerts(CreateQueryInfo());
        }

        private List<PSObject> GetAlerts(AzureAlertQueryInfo queryInfo)
        {
            return AlertService.GetAlerts(queryInfo)
                .Select(ToPsObject)
                .ToList();
        }

        /// <summary>
        /// Shared by all three query paths; the time-range overloads add their range to the object
        /// returned here.
        /// </summary>
        private AzureAlertQueryInfo CreateQueryInfo()
        {
            var queryInfo = new AzureAlertQueryInfo();

            AddFilters(queryInfo);
            AddSort(queryInfo);

            return queryInfo;
        }

        private void AddFilters(AzureAlertQueryInfo queryInfo)
        {
            // The converter gets the same alert field list that ToPsObject uses for output, so
            // filters resolve against those fields.
            var filterConverter = new FilterConverter(AzureObject.AzureAlertInfo.Fields);
            var convertedFilters = filterConverter.Convert(_filters);

            // A null result means there is nothing to add, and queryInfo.Filters is left as
            // created.
            if (convertedFilters == null)
            {
                return;
            }

            queryInfo.Filters.AddRange(convertedFilters);
        }

        private void AddSort(AzureAlertQueryInfo queryInfo)
        {
            // With no sort column, the query keeps whatever SortBy and SortOrder
            // AzureAlertQueryInfo starts with.
            if (_sortBy.IsNullOrEmpty())
            {
                return;
            }

            // _sortBy is matched against a field's Label, and that field's Sort.Name is what the
            // service receives; a label matching no field makes First throw
            // InvalidOperationException, which ProcessCmd wraps.
            queryInfo.SortBy = AzureObject.AzureAlertInfo.Fields.First(f => f.Label == _sortBy).Sort.Name;
            queryInfo.SortOrder = _ascending ? AlertSortOrder.Ascending : AlertSortOrder.Descending;
        }

        /// <summary>
        /// Projects each alert through the alert field list, the same list that filter conversion
        /// and sort lookup use.
        /// </summary>
        private static PSObject ToPsObject(IAzureAlert alert)
        {
            return ToPsObject(alert, AzureObject.AzureAlertInfo.Fields);
        }
    }
}

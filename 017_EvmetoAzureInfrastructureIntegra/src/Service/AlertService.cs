/*
 * Wraps the Azure alerts REST API. Each public method checks its ids, builds a RestRequest with
 * one of the private builders, and sends it through ExecuteRequest, typed to the response class it
 * expects back. Every built request except NextLink pages carries the api-version query parameter.
 * Service errors from single-alert calls are caught and rethrown as ExceptionFactory exceptions
 * that carry the alert id. The alert list keeps following paging links until the service stops
 * returning one.
 */
namespace Evmeto.Azure.Infrastructure.Integration.Service
{
    using Evmeto.Azure.Infrastructure.Integration.Data;
    using Evmeto.Azure.Infrastructure.Integration.Exceptions;
    using Evmeto.Azure.Infrastructure.Integration.Extensions;
    using Evmeto.Azure.Infrastructure.Integration.Service.Interface;
    using RestSharp;
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    public class AlertService : AlertServiceBase, IAlertService
    {
        #region Constants

        /// <summary>
        /// Path segments: the root of the alert list, and the suffixes appended after an alert's
        /// path for state changes and history.
        /// </summary>
        private const string AlertsResource = "alerts";
        private const string ChangeStateResource = "changestate";
        private const string HistoryResource = "history";
        /// <summary>
        /// Sent as the api-version query value by all four request builders.
        /// </summary>
        public const string ApiVersion = "2019-03-01";

        #endregion //Constants

        #region Constructors

        public AlertService(AlertServiceConfig config) : base(config)
        {
        }

        #endregion //Constructors

        #region IAlertServiceBase methods

        public IEnumerable<IAzureAlert> GetAlerts()
        {
            return GetAlerts(new AzureAlertQueryInfo());
        }

        public IEnumerable<IAzureAlert> GetAlerts(AzureAlertQueryInfo queryInfo)
        {
            var alerts = new List<AzureAlert>();

            var request = CreateGetAlertsRequest(AlertsResource, queryInfo);           
            var response = ExecuteRequest<GetAlertsResponse>(request);
            alerts.AddRange(response.Value);

            // Each NextLink is requested as-is, with no query parameters added here, until a page
            // comes back with a null or empty NextLink. All pages are gathered in memory before
            // returning, so three pages of 25 alerts give one list of 75.
            while (response.NextLink.IsNotNullOrEmpty())
            {
                request = CreateGetRequest(response.NextLink);
                response = ExecuteRequest<GetAlertsResponse>(request);
                alerts.AddRange(response.Value);
            }

            return alerts;
        }

        public IAzureAlert GetAlert(string alertId)
        {
            if (alertId.IsNullOrEmpty())
            {
                throw new ArgumentNullException(nameof(alertId));
            }

            IAzureAlert alert;
            // Only AzureServiceException is translated; any other exception passes through
            // unchanged.
            try
            {              
                var request = CreateGetAlertRequest(AlertResource(alertId));
                alert = ExecuteRequest<AzureAlert>(request);
            }
            catch (AzureServiceException ex)
            {
                throw ExceptionFactory.ErrorRetrievingAlert(alertId, ex);
            }

            // This check sits outside the try, so a null alert raises the not-found exception
            // instead of being wrapped as a retrieval error.
            if (alert == null)
            {
                throw ExceptionFactory.AlertNotFoundEx(alertId);
            }

            return alert;
        }

        public IEnumerable<IAzureAlertHistory> GetAlertHistory(string alertId)
        {
            if (alertId.IsNullOrEmpty())
            {
                throw new ArgumentNullException(nameof(alertId));
            }

            try
            {
                var request = CreateGetAlertHistoryRequest(AlertHistoryResource(alertId));
                var response = ExecuteRequest<GetAzureAlertHistoryResponse>(request);
                // The response's own modification list is returned. Each entry is first stamped in
                // place with alert-level values it lacks: the service's alert GUID, the caller's
                // alert id, and the history resource's id, name and type.
                var alertHistory = response.Properties.Modifications;
                foreach (var ah in alertHistory)
                {
                    ah.AlertGuid = response.Properties.AlertId;
                    ah.AlertId = alertId;
                    ah.AlertHistoryId = response.Id;
                    ah.AlertName = response.Name;
                    ah.ResourceType = response.Type;
                }
                return alertHistory;
            }
            catch (AzureServiceException ex)
            {
                throw ExceptionFactory.ErrorRetrievingAlertHistory(alertId, ex);
            }
        }

        public IAzureAlert SetAlertState(string alertId, string newState)
        {
            if (alertId.IsNullOrEmpty())
            {
                throw new ArgumentNullException(nameof(alertId));
            }

            if (newState.IsNullOrEmpty())
            {
                throw new ArgumentNullException(nameof(newState));
            }

            AzureAlert alert;
            try
            {
                var request = CreateSetAlertStateRequest(ChangeAlertStateResource(alertId), newState);
                alert = ExecuteRequest<AzureAlert>(request);
            }
            catch (AzureServiceException ex)
            {
                throw ExceptionFactory.ErrorSettingAlertState(alertId, ex);
            }

            if (alert == null)
            {
                throw ExceptionFactory.InvalidResponseEx(alertId);
            }

            // Replaces the response's Id with the id the caller passed, so the returned alert is
            // keyed the same way as the input.
            alert.Id = alertId;

            return alert;
        }

        #endregion //IAlertServiceBase methods

        #region Private methods

        private static RestRequest CreateGetAlertRequest(string resource)
        {
            var request = CreateGetRequest(resource);

            // Query params
            request.AddQueryParameter("api-version", ApiVersion, true);

            return request;
        }

        private static RestRequest CreateGetAlertsRequest(string resource, AzureAlertQueryInfo info)
        {
            var request = CreateGetRequest(resource);

            // Query params
            request.AddQueryParameter("api-version", ApiVersion, true);

            // Each optional setting adds a parameter only when it is set; for example,
            // MaxPageRecords 25 gives pageCount=25.
            if (info.MaxPageRecords != null)
            {
                request.AddQueryParameter("pageCount", info.MaxPageRecords.Value.ToString(), true);
            }

            if (info.SortBy.IsNotNullOrEmpty())
            {
                request.AddQueryParameter("sortBy", info.SortBy, true);
                
                // sortOrder is sent only together with sortBy, so a SortOrder without a SortBy is
                // dropped.
                if (info.SortOrder != null)
                {
                    request.AddQueryParameter("sortOrder", info.SortOrder.Value, true);
                }
            }

            if (info.TimeRange.IsNotNullOrEmpty())
            {
                // The same TimeRange value goes under customTimeRange when IsCustomTimeRange is
                // true, and under timeRange otherwise.
                request.AddQueryParameter(info.IsCustomTimeRange ? "customTimeRange" : "timeRange", info.TimeRange, true);
            }

            // Each filter becomes its own name=value query parameter, so only equality can be
            // expressed, and any other operator throws before a request is returned. A filter with
            // Name "severity" and Value "Sev1" adds severity=Sev1.
            foreach (var filter in info.Filters)
            {
                if (filter.Op != Filter.Operator.EqualTo)
                {
                    throw ExceptionFactory.InvalidFilterOperator(filter.Op);
                }                    

                request.AddQueryParameter(filter.Name, filter.Value?.ToString(), true);
            }

            return request;
        }

        private static RestRequest CreateGetAlertHistoryRequest(string resource)
        {
            var request = CreateGetRequest(resource);

            request.AddQueryParameter(
                "api-version",
                ApiVersion,
                true);

            return request;
        }

        private static RestRequest CreateSetAlertStateRequest(string resource, string newState)
        {
            var request = CreatePostRequest(resource);

            // Query params
            request.AddQueryParameter("api-version", ApiVersion, true);
            request.AddQueryParameter("newState", newState, true);

            return request;
        }

        /// <summary>
        /// Appends the history segment to the alert's path, giving "{alert path}/history".
        /// InvariantCulture keeps the result independent of the current culture.
        /// </summary>
        private string AlertHistoryResource(string alertId)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}/{1}", AlertResource(alertId), HistoryResource);
        }

        private string ChangeAlertStateResource(string alertId)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}/{1}", AlertResource(alertId), ChangeStateResource);
        }

        /// <summary>
        /// Shared by the first alerts page and by the NextLink pages, which is why callers, not
        /// this method, add api-version.
        /// </summary>
        private static RestRequest CreateGetRequest(string resource)
        {
            return new RestRequest(
                resource,
                Method.Get);
        }

        private static RestRequest CreatePostRequest(string resource)
        {
            return new RestRequest(
                resource,
                Method.Post);
        }

        #endregion //Private methods
    }
}

/*
 * Gathers the history entries for a list of alert IDs and returns them as PSObject rows.
 * WithServiceConfig creates the alert service and WithAlertId stores the IDs. ProcessCmd queries
 * each ID in turn and flattens every history into one list in ID order.
 */
using Evmeto.Azure.Infrastructure.Integration.Data;
using Evmeto.Azure.Infrastructure.Integration.Exceptions;
using Evmeto.Azure.Infrastructure.Integration.Service;
using Evmeto.Azure.Monitor.Common;
using AzureObject = Evmeto.Azure.Monitor.Common.AzureObject;
using Evmeto.Azure.Monitor.Common.Strings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;

namespace Evmeto.Azure.Monitor.CustomAppDomain
{
    public class GetAzureAlertHistoryCmdProcessor : CommandProcessorBase
    {
        private string[] _alertIds;

        public GetAzureAlertHistoryCmdProcessor WithServiceConfig(AzureServiceConfig serviceConfig)
        {
            CreateAlertService(serviceConfig);
            return this;
        }

        public GetAzureAlertHistoryCmdProcessor WithAlertId(string[] alertIds)
        {
            _alertIds = alertIds;
            return this;
        }

        public List<PSObject> ProcessCmd()
        {
            try
            {
                // SelectMany is lazy, so the service calls actually run during ToList on the next
                // statement, still inside this try block.
                var alertHistory = _alertIds
                    .SelectMany(id => AlertService.GetAlertHistory(id));

                return alertHistory.Select(ToPsObject).ToList();
            }
            catch (Exception ex)
            {
                // A failure for any one ID discards the history already fetched for the others,
                // and only the type name and message are kept.
                throw new AzureServiceException("An error occurred when retrieving alert history. " + ex.GetType().FullName + ": " + ex.Message);
            }
        }

        private static PSObject ToPsObject(IAzureAlertHistory alertHistory)
        {
            return ToPsObject(alertHistory, AzureObject.AzureAlertHistoryInfo.Fields);
        }
    }
}

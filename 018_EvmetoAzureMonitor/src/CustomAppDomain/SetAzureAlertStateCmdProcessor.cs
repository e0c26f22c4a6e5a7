/*
 * Sets a new state on one or more Azure alerts and reports the outcome per ID. The With methods
 * store the config, IDs and state. ProcessCmd calls SetAlertState for each ID, and SetAlertState
 * treats a service error whose message reports NotModified (304) as success.
 */
using Evmeto.Azure.Infrastructure.Integration.Exceptions;
using Evmeto.Azure.Infrastructure.Integration.Service;
using System;
using System.Collections.Generic;

namespace Evmeto.Azure.Monitor.CustomAppDomain
{
    public class SetAzureAlertStateCmdProcessor : CommandProcessorBase
    {
        private string[] _alertIds;
        private string _newState;

        public SetAzureAlertStateCmdProcessor WithServiceConfig(AzureServiceConfig serviceConfig)
        {
            CreateAlertService(serviceConfig);
            return this;
        }

        public SetAzureAlertStateCmdProcessor WithAlertId(string[] alertIds)
        {
            _alertIds = alertIds;
            return this;
        }

        public SetAzureAlertStateCmdProcessor WithNewState(string newState)
        {
            _newState = newState;
            return this;
        }

        public List<string> ProcessCmd()
        {
            // Holds one entry per ID in input order: the alert ID on success, or the error text
            // when several IDs were given.
            var result = new List<string>();

            foreach (var alertId in _alertIds)
            {
                try
                {
                    result.Add(SetAlertState(alertId));
                }
                catch (Exception ex)
                {
                    string errorMessage = "An error occurred when setting alert state for alert ID " + alertId + ". " + ex.GetType().FullName + ": " + ex.Message;

                    // Don't fail silently if only one alert was asked for (interactive use).
                    if (_alertIds.Length == 1)
                    {
                        throw new AzureServiceException(errorMessage);
                    }
                    else
                    {
                        // With several IDs, a failure becomes an entry and the loop goes on; for
                        // IDs A and B where B fails, the result is A's ID followed by B's error
                        // message.
                        result.Add(errorMessage);
                    }

                }
            }

            return result;
        }

        private string SetAlertState(string alertId)
        {
            try
            {
                var changedAlert = AlertService.SetAlertState(alertId, _newState);
                // The ID the service reports for the changed alert is the entry ProcessCmd adds.
                return changedAlert.AlertId;
            }
            catch (AzureServiceException ex)
            {
                // A case-insensitive match on the NotModified (304) text counts as done and
                // returns the requested ID. Any other AzureServiceException is rethrown with its
                // stack intact, and other exception types are not caught here at all.
                if (ex.Message.IndexOf("NotModified (304)", StringComparison.InvariantCultureIgnoreCase) >= 0)
                {
                    return alertId;
                }

                throw;
            }
        }
    }
}

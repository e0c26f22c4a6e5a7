/*
 * Reads alerts, either all of them or by query, reads one alert and its history by ID, and sets an
 * alert's state, returning an IAzureAlert.
 */
using System.Collections.Generic;
using Evmeto.Azure.Infrastructure.Integration.Data;

namespace Evmeto.Azure.Infrastructure.Integration.Service.Interface
{
    public interface IAlertService
    {
        IEnumerable<IAzureAlert> GetAlerts();

        IEnumerable<IAzureAlert> GetAlerts(AzureAlertQueryInfo queryInfo);

        IAzureAlert GetAlert(string alertId);

        IEnumerable<IAzureAlertHistory> GetAlertHistory(string alertId);

        IAzureAlert SetAlertState(string alertId, string newState);
    }
}

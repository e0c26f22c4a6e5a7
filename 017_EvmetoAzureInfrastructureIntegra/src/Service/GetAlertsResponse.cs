/*
 * Shapes of the alert REST responses. GetAlerts reads Value for each page's alerts and NextLink to
 * fetch further pages. GetAlertHistory copies the history response's Id, Name, Type and
 * Properties.AlertId onto every entry of Properties.Modifications, then returns that same list to
 * its caller.
 */
using Evmeto.Azure.Infrastructure.Integration.Service;

namespace Evmeto.Azure.Infrastructure.Integration.Service
{
    using Evmeto.Azure.Infrastructure.Integration.Data;
    using System.Collections.Generic;

    public class GetAlertsResponse : AzureRestResponse
    {
        #region Properties

        public string NextLink { get; set; }
        public List<AzureAlert> Value { get; set; }

        #endregion //Properties
    }

    public class GetAzureAlertHistoryResponse : AzureRestResponse
    {
        #region Properties

        public AzureAlertHistoryProperties Properties { get; set; }
        public string Id { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }

        #endregion //Properties
    }

    public class AzureAlertHistoryProperties
    {
        #region Properties

        public string AlertId { get; set; }
        public List<AzureAlertHistory> Modifications { get; set; }

        #endregion //Properties
    }
}

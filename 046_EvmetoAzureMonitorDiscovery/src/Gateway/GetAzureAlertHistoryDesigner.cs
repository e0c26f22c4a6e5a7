/*
 * Designs the alert history activity with fixed, mandatory Connection and Alert ID inputs and with
 * outputs built from the alert history fields. Outputs never get filters, and the service provider
 * is not consulted.
 */
using System.Collections;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.Azure.Monitor.Common;
using AzureObject = Evmeto.Azure.Monitor.Common.AzureObject;

namespace Evmeto.Azure.Monitor.Discovery.Gateway
{
    public class GetAzureAlertHistoryDesigner : AzureActivityDesigner
    {
        public GetAzureAlertHistoryDesigner(IDesignContext context, IAzureServiceProvider provider) : base(context, provider)
        {
        }

        public override void DesignActivity()
        {
            Context.AddParameter("Connection")
                .WithDataType(typeof(Hashtable))
                .IsMandatory(true);

            // The AlertId name must match the one that GetAzureAlertHistoryFinalizer binds.
            Context.AddParameter("AlertId")
                .WithDisplayName("Alert ID")
                .WithDataType(typeof(string))
                .IsMandatory(true);
               
            DesignDynamicOutputs(AzureObject.AzureAlertHistoryInfo.Fields, withFilters: false);
        }
    }
}

/*
 * Declares the alert history activity, with a mandatory Connection hashtable and Alert ID string
 * as inputs and outputs built from the alert history fields.
 */
using System.Collections;
using Evmeto.Azure.Monitor.Common;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Azure.Monitor.Discovery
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

            Context.AddParameter("AlertId")
                .WithDisplayName("Alert ID")
                .WithDataType(typeof(string))
                .IsMandatory(true);

            // Unlike the alert fetch designer, no resource-type filter values are attached here,
            // and the flag is false.
            DesignDynamicOutputs(Common.AzureObject.AzureAlertHistoryInfo.Fields, false);

        }
    }
}

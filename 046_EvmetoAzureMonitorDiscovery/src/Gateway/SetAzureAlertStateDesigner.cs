/*
 * Designs the alert state change activity with three mandatory inputs, the new state limited to
 * the states in the imported StateOptions list, and a single string output type instead of
 * field-based outputs.
 */
using System.Collections;
using System.Collections.Generic;
using Evmeto.IntegrationModule.Discovery;
using static Evmeto.Azure.Infrastructure.Integration.Common.Strings.Alert.StateOptions;

namespace Evmeto.Azure.Monitor.Discovery.Gateway
{
    public class SetAzureAlertStateDesigner : AzureActivityDesigner
    {
        public SetAzureAlertStateDesigner(IDesignContext context, IAzureServiceProvider provider) : base(context, provider)
        {
        }

        /// <summary>
        /// Captured once when the type initializes, so every designer instance offers the same
        /// state list.
        /// </summary>
        private static readonly IList<string> AlertStates = List;

        public override void DesignActivity()
        {
            Context.AddParameter("Connection")
                .WithDataType(typeof(Hashtable))
                .IsMandatory(true);

            Context.AddParameter("AlertId")
                .WithDisplayName("Alert ID")
                .WithDataType(typeof(string))
                .IsMandatory(true);

            Context.AddParameter("NewState")
                .WithDisplayName("New State")
                .WithDataType(typeof(string))
                .WithValues(AlertStates)
                .IsMandatory(true);

            Context.AddOutputType(typeof(string));
        }
    }
}

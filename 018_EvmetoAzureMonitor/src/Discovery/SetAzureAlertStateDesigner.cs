/*
 * Declares the activity that changes an alert's state, with mandatory Connection, Alert ID and New
 * State inputs and a single string output. DesignActivity calls the helpers in a fixed order, and
 * each helper adds one item to the context.
 */
using System.Collections;
using System.Collections.Generic;
using Evmeto.Azure.Infrastructure.Integration.Common.Strings;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Azure.Monitor.Discovery
{
    public class SetAzureAlertStateDesigner : AzureActivityDesigner
    {
        public SetAzureAlertStateDesigner(IDesignContext context, IAzureServiceProvider provider) : base(context, provider)
        {
        }

        public override void DesignActivity()
        {
            AddConnectionParam();
            AddAlertIdParam();
            AddNewStateParam();
            AddOutput();
        }

        private void AddConnectionParam()
        {
            Context.AddParameter("Connection")
                .WithDataType(typeof(Hashtable))
                .IsMandatory(true);
        }

        private void AddAlertIdParam()
        {
            Context.AddParameter("AlertId")
                .WithDisplayName("Alert ID")
                .WithDataType(typeof(string))
                .IsMandatory(true);
        }

        private void AddNewStateParam()
        {
            // New State can only be chosen from the alert state list held in the static field
            // below.
            Context.AddParameter("NewState")
                .WithDisplayName("New State")
                .WithDataType(typeof(string))
                .WithValues(AlertStates)
                .IsMandatory(true);
        }

        private void AddOutput() => Context.AddOutputType(typeof(string));

        /// <summary>
        /// This list is read once when the type is initialized and is reused on every design.
        /// </summary>
        private static readonly IList<string> AlertStates = Alert.StateOptions.List;
    }
}

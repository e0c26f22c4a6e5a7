/*
 * Designer for the remove-record activity. It lists tables in a discovery and, once one is picked,
 * adds mandatory Connection and Sys ID parameters and declares string output, matching the IDs the
 * cmdlet writes.
 */
using Evmeto.IntegrationLibrary.ServiceNow.Domain;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;
using System.Collections;

namespace Evmeto.ServiceNow.Discovery
{
    public class RemoveRecordActivityDesigner : ServiceNowDesignerBase
    {
        public RemoveRecordActivityDesigner(IServiceNowExplorer serviceNow) : base(serviceNow)
        {
        }

        public override void DesignActivity(IDesignContext context)
        {
            var tables = ListTableNames();
            // TryGetValue leaves discoveryName null when the key is absent, and the empty check
            // below treats that as no table chosen.
            context.Properties.TryGetValue("Table Name", out var discoveryName);

            context.AddDiscovery("Table Name")
                .WithValue(discoveryName)
                .WithOptions(tables);

            if (discoveryName.IsNullOrEmpty())
            {
                return;
            }

            context.AddParameter("Connection")
                .WithDataType(typeof(Hashtable))
                .IsMandatory(true);
            context.AddParameter("Sys ID")
                .WithDataType(typeof(string))
                .IsMandatory(true);
            context.AddOutputType(typeof(string));
        }
    }
}

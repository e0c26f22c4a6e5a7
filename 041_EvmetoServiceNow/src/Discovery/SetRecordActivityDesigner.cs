/*
 * Designer for the update-record activity. A table-name discovery always appears. Once a table is
 * chosen, it adds mandatory Connection and Sys ID parameters, one optional dynamic parameter per
 * writable field, and string output.
 */
using Evmeto.IntegrationLibrary.ServiceNow.Domain;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;
using System.Linq;

namespace Evmeto.ServiceNow.Discovery
{
    public class SetRecordActivityDesigner : ServiceNowDesignerBase
    {
        public SetRecordActivityDesigner(IServiceNowExplorer serviceNow) : base(serviceNow)
        {
        }

        public override void DesignActivity(IDesignContext context)
        {
            var tables = ListTableNames();
            context.Properties.TryGetValue("Table Name", out var discoveryName);

            context.AddDiscovery("Table Name")
                .WithValue(discoveryName)
                .WithOptions(tables);

            if (discoveryName.IsNullOrEmpty())
            {
                return;
            }

            context.AddParameter("Connection")
                .WithDataType(typeof(System.Collections.Hashtable))
                .IsMandatory(true);
            context.AddParameter("Sys ID")
                .WithDataType(typeof(string))
                .IsMandatory(true);

            // Unlike the new-record designer, every field parameter is optional here, so an update
            // can set any subset of the writable fields. Read-only fields are still excluded.
            foreach (var field in ListFields(discoveryName).Where(x => !x.ReadOnly))
            {
                context.AddParameter(field.Element)
                    .IsDynamic(true)
                    .IsMandatory(false)
                    .WithDescription(field.Hint)
                    .WithDataType(field.FieldType.DataType)
                    .WithDisplayName(field.Label)
                    .WithOptions(field.Choices.Select(x => x.Label));
            }

            context.AddOutputType(typeof(string));
        }
    }
}

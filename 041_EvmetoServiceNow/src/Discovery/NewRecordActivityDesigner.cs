/*
 * Designer for the new-record activity. It always offers a table-name discovery listing every
 * table. Once a table is chosen, it also adds a mandatory Connection hashtable and one dynamic
 * parameter per writable field of that table.
 */
using Evmeto.IntegrationLibrary.ServiceNow.Domain;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;
using System.Linq;

namespace Evmeto.ServiceNow.Discovery
{
    public class NewRecordActivityDesigner : ServiceNowDesignerBase
    {
        public NewRecordActivityDesigner(IServiceNowExplorer serviceNow) : base(serviceNow)
        {
        }

        public override void DesignActivity(IDesignContext context)
        {
            var tables = ListTableNames();

            var discoveryName = context.Properties.GetValueOrDefault("Table Name");

            context.AddDiscovery("Table Name")
                .WithValue(discoveryName)
                .WithOptions(tables);

            // With no table chosen, design stops after the discovery, so fields are looked up only
            // once a name exists.
            if (discoveryName.IsNullOrEmpty())
            {
                return;
            }

            context.AddParameter("Connection")
                .WithDataType(typeof(System.Collections.Hashtable))
                .IsMandatory(true);

            // Read-only fields are skipped. Each field's own Mandatory flag decides whether its
            // parameter is required, and its choice labels become the options.
            foreach (var field in ListFields(discoveryName).Where(x => !x.ReadOnly))
            {
                context.AddParameter(field.Element)
                    .IsDynamic(true)
                    .IsMandatory(field.Mandatory)
                    .WithDescription(field.Hint)
                    .WithDataType(field.FieldType.DataType)
                    .WithDisplayName(field.Label)
                    .WithOptions(field.Choices.Select(x => x.Label));
            }
        }
    }
}

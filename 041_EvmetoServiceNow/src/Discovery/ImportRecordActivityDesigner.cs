/*
 * Designs a record-import activity whose table picker offers import-set tables from
 * ServiceNow.ListImportSetTableNames rather than ListTableNames. Once a table is chosen, it adds
 * the connection, one dynamic input per writable field and six fixed string outputs.
 * ImportRecordActivityFinalizer then turns the field inputs into a single Values hashtable
 * expression.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationLibrary.ServiceNow.Data;
using Evmeto.IntegrationLibrary.ServiceNow.Domain;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;

using IServiceNowExplorer = Evmeto.IntegrationLibrary.ServiceNow.Domain.IServiceNowExplorer;

namespace Evmeto.ServiceNow.Discovery
{
    public class ImportRecordActivityDesigner : ServiceNowDesignerBase
    {
        public ImportRecordActivityDesigner(IServiceNowExplorer serviceNow) : base(serviceNow)
        {
        }
        
        public override void DesignActivity(IDesignContext context)
        {
            var allTablesNames = ServiceNow.ListImportSetTableNames();

            var tableName = context.Properties.GetValueOrDefault("Table Name");

            context.AddDiscovery("Table Name")
                .WithValue(tableName)
                .WithOptions(allTablesNames);

            if (tableName.IsNullOrEmpty())
                return;

            context.AddParameter("Connection")
                    .WithDataType(typeof(Hashtable))
                    .IsMandatory(true);

            // Fields marked ReadOnly get no input; every other field keeps its Element as the
            // parameter name, along with its own mandatory flag, data type and choice labels as
            // options.
            foreach (var field in ListFields(tableName).Where(x => !x.ReadOnly))
            {
                context.AddParameter(field.Element)
                    .IsDynamic(true)
                    .IsMandatory(field.Mandatory)
                    .WithDescription(field.Hint)
                    .WithDataType(field.FieldType.DataType)
                    .WithDisplayName(field.Label)
                    .WithOptions(field.Choices.Select(x => x.Label));
            }

            // The outputs are the same six strings for every table and do not depend on the chosen
            // table's fields.
            context.AddOutput("Table")
                .WithDataType(typeof(string));

            context.AddOutput("SysID")
                .WithDataType(typeof(string));

            context.AddOutput("DisplayName")
                .WithDataType(typeof(string));

            context.AddOutput("DisplayValue")
                .WithDataType(typeof(string));

            context.AddOutput("Status")
                .WithDataType(typeof(string));

            context.AddOutput("StatusMessage")
                .WithDataType(typeof(string));
        }
    }
}

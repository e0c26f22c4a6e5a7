/*
 * Declares an activity that reads an attachment's metadata. It offers a table picker and, once a
 * table is chosen, a connection input, a sys id input and a fixed set of named outputs. The
 * outputs do not depend on the chosen table's fields, only on a table being chosen.
 * GetAttachmentInfoActivityFinalizer throws if finalized while the table is still empty.
 */
using System;
using System.Collections;
using Evmeto.IntegrationLibrary.ServiceNow.Data;
using Evmeto.IntegrationLibrary.ServiceNow.Domain;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.ServiceNow.Extensions;

namespace Evmeto.ServiceNow.Discovery
{
    public class GetAttachmentInfoActivityDesigner : ServiceNowDesignerBase
    {
        public GetAttachmentInfoActivityDesigner (IServiceNowExplorer serviceNow) : base (serviceNow)
        {
        }

        public override void DesignActivity(IDesignContext context)
        {
            // TryGetValue leaves tableName null when the property is absent, and the later check
            // treats that as no choice.
            context.Properties.TryGetValue("Table Name", out string tableName);

            context.AddDiscovery("Table Name")
                .WithValue(tableName)
                .WithOptions(ListTableNames());

            // Returning here means a fresh activity shows only the picker; inputs and outputs
            // appear after a table is selected.
            if (tableName.IsNullOrEmpty())
                return;

            context.AddParameter("Connection")
                .WithDataType(typeof(Hashtable))
                .IsMandatory(true);

            context.AddParameter("Sys ID")
                .WithDataType(typeof(string))
                .IsMandatory(true);

            // Output names and types are fixed: sizes are int, timestamps DateTime and the rest
            // string, so downstream mappings must match these types.
            context.AddOutput("Compressed")
                .WithDataType(typeof(bool));

            context.AddOutput("CompressedSize")
                .WithDataType(typeof(int));

            context.AddOutput("ContentType")
                .WithDataType(typeof(string));

            context.AddOutput("CreatedBy")
                .WithDataType(typeof(string));

            context.AddOutput("CreatedOn")
                .WithDataType(typeof(DateTime));

            context.AddOutput("FileName")
                .WithDataType(typeof(string));

            context.AddOutput("Size")
                .WithDataType(typeof(int));

            context.AddOutput("SysId")
                .WithDataType(typeof(string));

            context.AddOutput("TableName")
                .WithDataType(typeof(string));

            context.AddOutput("RecordSysId")
                .WithDataType(typeof(string));

            context.AddOutput("UpdatedBy")
                .WithDataType(typeof(string));

            context.AddOutput("UpdatedOn")
                .WithDataType(typeof(DateTime));
        }
    }
}

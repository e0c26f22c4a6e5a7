/*
 * Builds the design-time shape of an activity that uploads attachment content. It always shows a
 * table picker. Once a table is chosen, it adds inputs for the connection, sys id, bytes, file
 * name, optional encryption context and optional content type, plus a string output.
 */
using System;
using System.Collections;
using System.Linq;
using Evmeto.IntegrationLibrary.ServiceNow.Data;
using Evmeto.IntegrationLibrary.ServiceNow.Domain;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.ServiceNow.Discovery
{
    public class AddAttachmentContentActivityDesigner : ServiceNowDesignerBase
    {
        public AddAttachmentContentActivityDesigner(IServiceNowExplorer serviceNow) : base(serviceNow)
        {
        }

        public override void DesignActivity(IDesignContext context)
        {
            // Table names are fetched on every design pass, before the emptiness check, because
            // the picker needs its options even when nothing is chosen.
            var allTablesNames = ListTableNames();

            context.Properties.TryGetValue("Table Name", out string tableName);

            context.AddDiscovery("Table Name")
                .WithValue(tableName)
                .WithOptions(allTablesNames);

            // Until a table is picked, only the picker is declared, so a fresh activity shows no
            // inputs.
            if (tableName.IsNullOrEmpty())
                return;

            context.AddParameter("Connection")
                .WithDataType(typeof(Hashtable))
                .IsMandatory(true);

            context.AddParameter("Sys ID")
                .WithDataType(typeof(string))
                .IsMandatory(true);

            context.AddParameter("Content")
                .IsMandatory(true)
                .WithDataType(typeof(byte[]));

            context.AddParameter("File Name")
                .IsMandatory(true)
                .WithDataType(typeof(string));

            context.AddParameter("Encryption Context")
                .IsMandatory(false)
                .WithDataType(typeof(string));

            // Content-type options are the distinct media types of all known MIME types, sorted,
            // so a type shared by several entries appears once.
            var contentTypes = MimeType.AllMimeTypes.Select(x => x.MediaType)
                .Distinct()
                .OrderBy(x => x);

            context.AddParameter("Content Type")
                .IsMandatory(false)
                .WithDataType(typeof(string))
                .WithOptions(contentTypes);

            context.AddOutputType(typeof(string));
            
        }
    }
}

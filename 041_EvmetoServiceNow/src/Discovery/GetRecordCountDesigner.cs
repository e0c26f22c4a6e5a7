/*
 * Designs a record-counting activity whose output type is int. It declares table and search-mode
 * pickers, and once a table is chosen it adds a connection. After that it adds nothing more for
 * None, a Query input for Query, or one filter per filterable field otherwise.
 * GetRecordCountFinalizer maps these modes onto parameter sets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationLibrary.ServiceNow.Data;
using Evmeto.IntegrationLibrary.ServiceNow.Domain;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.ServiceNow.Extensions;

using IServiceNowExplorer = Evmeto.IntegrationLibrary.ServiceNow.Domain.IServiceNowExplorer;

namespace Evmeto.ServiceNow.Discovery
{
    public class GetRecordCountDesigner : ServiceNowDesignerBase
    {
        public GetRecordCountDesigner(IServiceNowExplorer serviceNow) : base(serviceNow)
        {
        }

        public override void DesignActivity(IDesignContext context)
        {
            var allTablesNames = ListTableNames();
            var tableName = context.Properties.GetValueOrDefault("Table Name");

            // The int output type is declared before any early return, so it exists even while no
            // table is chosen.
            context.AddOutputType(typeof(int));

            context.AddDiscovery("Table Name")
                    .WithValue(tableName)
                    .WithOptions(allTablesNames);

            // Unlike record reading, an unset search mode defaults to None here, and Sys ID is not
            // offered.
            var searchMethod = context.Properties.GetValueOrDefault("Search By") ?? "None";
            context.AddDiscovery("Search By")
                    .WithValue(searchMethod)
                    .WithOptions("Filters", "None", "Query");

            if (tableName.IsNullOrEmpty())
                return;

            context.AddParameter("Connection")
                .WithDataType(typeof(Hashtable))
                .IsMandatory(true);

            // Comparisons are ordinal, so a value such as "none" that differs only in case falls
            // through to the filter branch.
            if (searchMethod.Equals("None", StringComparison.Ordinal))
                return;

            if (searchMethod.Equals("Query", StringComparison.Ordinal))
            {
                context.AddParameter("Query")
                    .IsMandatory(true)
                    .WithDataType(typeof(string))
                    .AllowEmptyString(true);

                return;
            }

            // Any mode other than None or Query, including Filters, reaches here; only fields
            // passing IsFilteringSupported become filters, and no per-field outputs are added.
            var fields = ListFields(tableName);

            foreach (var field in fields.Where(x => x.IsFilteringSupported()))
            {
                context.AddFilter(field.Element)
                    .WithDisplayName(field.Label)
                    .WithDataType(field.FieldType.DataType)
                    .WithOperators(field.ListFilterOperators())
                    .WithOptions(field.Choices.Select(x => x.Label));
            }
        }
    }
}

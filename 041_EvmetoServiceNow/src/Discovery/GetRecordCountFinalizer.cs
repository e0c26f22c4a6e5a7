/*
 * Maps the counting activity onto one of three parameter sets, Filters, Query or Default, after
 * checking that a table is chosen and parsing its name into the constant TableName.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationLibrary.ServiceNow.Data;
using Evmeto.IntegrationLibrary.ServiceNow.Domain;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.ServiceNow.Domain;

using IServiceNowExplorer = Evmeto.IntegrationLibrary.ServiceNow.Domain.IServiceNowExplorer;

namespace Evmeto.ServiceNow.Discovery
{
    public class GetRecordCountFinalizer : ServiceNowFinalizerBase
    {
        public GetRecordCountFinalizer(IServiceNowExplorer serviceNow) : base(serviceNow)
        {
        }

        public override void FinalizeActivity(IFinalizeContext context)
        {
            var tableName = context.Properties.GetValueOrDefault("Table Name");
            if (tableName.IsNullOrEmpty())
                throw ExceptionFactory.EmptyTableNameException();

            var serviceNowTableName = ServiceNowUtils.ParseTableName(tableName);

            // An unset Search By becomes All, which matches no case and selects Default; the
            // designer's default of None also lands in Default.
            var searchMethod = context.Properties.GetValueOrDefault("Search By") ?? "All";
            switch (searchMethod)
            {
                // Filters mode with no filter values set skips this case and counts through
                // Default, without filters.
                case "Filters" when context.ListFiltersThatAreSet().Any():

                    // The formatter is built from DiscoverTable on the raw picker value, and
                    // ToFilterExpression uses it to build the Filters parameter.
                    var formatter = new FilterValueFormatter(DiscoverTable(tableName));

                    context.UseParameterSet("Filters")
                        .SetParameter("Connection").ToParameter("Connection")
                        .SetParameter("TableName").ToConstantValue(serviceNowTableName)
                        .SetParameter("Filters").ToFilterExpression(formatter);
                    return;

                case "Query":
                    context.UseParameterSet("Query")
                        .SetParameter("Connection").ToParameter("Connection")
                        .SetParameter("TableName").ToConstantValue(serviceNowTableName)
                        .SetParameter("Query").ToParameter("Query");
                    return;

                default:
                    context.UseParameterSet("Default")
                        .SetParameter("Connection").ToParameter("Connection")
                        .SetParameter("TableName").ToConstantValue(serviceNowTableName);
                    break;
            }
        }
    }
}

/*
 * Maps the import activity onto the Default parameter set, with the parsed table name as a
 * constant and the connection passed through.
 */
using System.Collections.Generic;
using Evmeto.IntegrationLibrary.ServiceNow.Data;
using Evmeto.IntegrationLibrary.ServiceNow.Domain;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.ServiceNow.Domain;

using IServiceNowExplorer = Evmeto.IntegrationLibrary.ServiceNow.Domain.IServiceNowExplorer;

namespace Evmeto.ServiceNow.Discovery
{
    public class ImportRecordActivityFinalizer : ServiceNowFinalizerBase
    {
        public ImportRecordActivityFinalizer(IServiceNowExplorer serviceNow) : base(serviceNow)
        {
        }

        public override void FinalizeActivity(IFinalizeContext context)
        {
            var tableName = context.Properties.GetValueOrDefault("Table Name");
            // Finalizing without a chosen table throws, because the table is needed both for
            // TableName and for DiscoverTable.
            if (tableName.IsNullOrEmpty())
                throw ExceptionFactory.EmptyTableNameException();

            var serviceNowTableName = ServiceNowUtils.ParseTableName(tableName);

            // The formatter gets the table description from DiscoverTable on the raw picker value;
            // ToHashTableExpression uses it to build the Values parameter.
            var formatter = new InputValueFormatter(DiscoverTable(tableName));
            context.UseParameterSet("Default")
                    .SetParameter("TableName").ToConstantValue(serviceNowTableName)
                    .SetParameter("Connection").ToParameter("Connection")
                    .SetParameter("Values").ToHashTableExpression(formatter);
        }
    }
}

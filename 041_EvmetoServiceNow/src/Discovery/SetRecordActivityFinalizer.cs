/*
 * Finalizer for the update-record activity that binds TableName to the parsed name, Connection and
 * SysId to the designer's Connection and Sys ID parameters, and Values to a hashtable expression
 * formatted from the table's discovered fields.
 */
using Evmeto.IntegrationLibrary.ServiceNow.Domain;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.ServiceNow.Domain;

namespace Evmeto.ServiceNow.Discovery
{
    public class SetRecordActivityFinalizer : ServiceNowFinalizerBase
    {
        public SetRecordActivityFinalizer(IServiceNowExplorer serviceNow) : base(serviceNow)
        {
        }

        public override void FinalizeActivity(IFinalizeContext context)
        {
            var tableName = context.Properties.GetValueOrDefault("Table Name");

            if (tableName.IsNullOrEmpty())
            {
                throw ExceptionFactory.EmptyTableNameException();
            }

            var extractedTableName = ServiceNowUtils.ParseTableName(tableName);
            // DiscoverTable receives the raw name and parses it again itself, so both calls
            // resolve to the same parsed table.
            var inputFormatter = new InputValueFormatter(DiscoverTable(tableName));

            context.UseParameterSet("Default")
                .SetParameter("TableName")
                    .ToConstantValue(extractedTableName)
                .SetParameter("Connection")
                    .ToParameter("Connection")
                .SetParameter("SysId")
                    .ToParameter("Sys ID")
                .SetParameter("Values")
                    .ToHashTableExpression(inputFormatter);
        }
    }
}

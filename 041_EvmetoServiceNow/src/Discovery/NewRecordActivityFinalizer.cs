/*
 * Finalizer for the new-record activity that binds the Default parameter set. TableName gets the
 * parsed table name, Connection gets the designer's Connection parameter, and Values gets a
 * hashtable expression built by an InputValueFormatter from the table's discovered fields.
 */
using Evmeto.IntegrationLibrary.ServiceNow.Domain;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.ServiceNow.Domain;

namespace Evmeto.ServiceNow.Discovery
{
    public class NewRecordActivityFinalizer : ServiceNowFinalizerBase
    {
        public NewRecordActivityFinalizer(IServiceNowExplorer serviceNow) : base(serviceNow)
        {
        }

        public override void FinalizeActivity(IFinalizeContext context)
        {
            var tableName = context.Properties.GetValueOrDefault("Table Name");

            // A missing or empty table name fails finalization, whereas design simply stops in
            // that case.
            if (tableName.IsNullOrEmpty())
            {
                throw ExceptionFactory.EmptyTableNameException();
            }

            var extractedTableName = ServiceNowUtils.ParseTableName(tableName);
            var inputFormatter = new InputValueFormatter(DiscoverTable(tableName));

            context.UseParameterSet("Default")
                .SetParameter("TableName")
                    .ToConstantValue(extractedTableName)
                .SetParameter("Connection")
                    .ToParameter("Connection")
                .SetParameter("Values")
                    .ToHashTableExpression(inputFormatter);
        }
    }
}

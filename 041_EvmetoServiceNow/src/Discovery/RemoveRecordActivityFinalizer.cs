/*
 * Finalizer for the remove-record activity that requires a table name. It maps the Default set's
 * TableName to the parsed name, Connection to Connection, and the cmdlet's SysId to the designer's
 * spaced Sys ID parameter.
 */
using Evmeto.IntegrationLibrary.ServiceNow.Domain;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.ServiceNow.Domain;

namespace Evmeto.ServiceNow.Discovery
{
    public class RemoveRecordActivityFinalizer : ServiceNowFinalizerBase
    {
        public RemoveRecordActivityFinalizer(IServiceNowExplorer serviceNow) : base(serviceNow)
        {
        }

        public override void FinalizeActivity(IFinalizeContext context)
        {
            var tableName = context.Properties.GetValueOrDefault("Table Name");
            if (tableName.IsNullOrEmpty())
            {
                throw ExceptionFactory.EmptyTableNameException();
            }

            // Only the parsed name is passed on; no field discovery happens because removal takes
            // no field values.
            var extractedTableName = ServiceNowUtils.ParseTableName(tableName);

            context.UseParameterSet("Default")
                .SetParameter("TableName")
                    .ToConstantValue(extractedTableName)
                .SetParameter("Connection")
                    .ToParameter("Connection")
                .SetParameter("SysId")
                    .ToParameter("Sys ID");
        }
    }
}

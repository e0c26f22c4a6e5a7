/*
 * Maps the metadata activity onto the Default parameter set: the chosen table, parsed by
 * ParseTableName, goes in as a constant TableName, and the connection and sys id inputs pass
 * through.
 */
using System.Collections.Generic;
using System.Management.Automation;
using Evmeto.IntegrationLibrary.ServiceNow.Data;
using Evmeto.IntegrationLibrary.ServiceNow.Domain;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.ServiceNow.Domain;

namespace Evmeto.ServiceNow.Discovery
{
    public class GetAttachmentInfoActivityFinalizer : ServiceNowFinalizerBase
    {
        public GetAttachmentInfoActivityFinalizer(IServiceNowExplorer serviceNow) : base(serviceNow)
        {
        }

        public override void FinalizeActivity(IFinalizeContext context)
        {
            string tableName = context.Properties.GetValueOrDefault("Table Name");
            // The designer lets the table stay empty, but finalizing then throws, so a table must
            // be chosen first.
            if (tableName.IsNullOrEmpty())
                throw ExceptionFactory.EmptyTableNameException();
            
            var serviceNowTableName = ServiceNowUtils.ParseTableName(tableName);
            context.UseParameterSet("Default")
                        .SetParameter("TableName").ToConstantValue(serviceNowTableName)
                        .SetParameter("Connection").ToParameter("Connection")
                        .SetParameter("SysId").ToParameter("Sys ID");
        }
    }
}

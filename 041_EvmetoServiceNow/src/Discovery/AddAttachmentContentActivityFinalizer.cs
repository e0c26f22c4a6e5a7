/*
 * Turns the designed upload activity into a call of the command's Default parameter set, passing
 * the chosen table as a constant and wiring each designer input to its unspaced parameter name.
 */
using System;
using System.Collections.Generic;
using Evmeto.IntegrationLibrary.ServiceNow.Data;
using Evmeto.IntegrationLibrary.ServiceNow.Domain;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.ServiceNow.Domain;

namespace Evmeto.ServiceNow.Discovery
{
    public class AddAttachmentContentActivityFinalizer : ServiceNowFinalizerBase
    {
        public AddAttachmentContentActivityFinalizer(IServiceNowExplorer serviceNow) : base(serviceNow)
        {
        }

        public override void FinalizeActivity(IFinalizeContext context)
        {

            string tableName = context.Properties.GetValueOrDefault("Table Name");
            // A missing table name stops finalizing with an exception rather than building a call
            // without TableName.
            if (tableName.IsNullOrEmpty())
                throw ExceptionFactory.EmptyTableNameException();

            // TableName receives the result of ParseTableName, not the raw picker value; the
            // remaining parameters pass the designer inputs through unchanged, including the
            // optional content type and encryption context.
            var serviceNowTableName = ServiceNowUtils.ParseTableName(tableName);
            context.UseParameterSet("Default")
                .SetParameter("Connection").ToParameter("Connection")
                .SetParameter("TableName").ToConstantValue(serviceNowTableName)
                .SetParameter("SysId").ToParameter("Sys ID")
                .SetParameter("FileName").ToParameter("File Name")
                .SetParameter("ContentType").ToParameter("Content Type")
                .SetParameter("EncryptionContext").ToParameter("Encryption Context")
                .SetParameter("Content").ToParameter("Content");
        }
    }
}

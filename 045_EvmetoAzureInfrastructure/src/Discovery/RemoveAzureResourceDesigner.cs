/*
 * Designs Remove-AzureKaResource with a mandatory Connection and ResourceId and an optional
 * ApiVersion. It publishes the RemoveResourceResult fields as its outputs.
 */
using System;
using Evmeto.Azure.Infrastructure.Common.AzureObject;
using Evmeto.Azure.Infrastructure.Extensions;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Azure.Infrastructure.Discovery
{
    public class RemoveAzureResourceDesigner : AzureActivityDesigner
    {
        public RemoveAzureResourceDesigner(IDesignContext context, IAzureServiceProvider provider) 
            : base(context, provider)
        {
        }

        public override void DesignActivity()
        {
            Context.AddParameter("Connection").WithDataType(typeof(System.Collections.Hashtable)).IsMandatory(true);
            Context.AddParameter("ResourceId").WithDisplayName("Resource ID").WithDataType(typeof(string))
                .IsMandatory(true);
            // ApiVersion is not marked mandatory, but the finalizer still maps it.
            Context.AddParameter("ApiVersion").WithDisplayName("API Version").WithDataType(typeof(string));

            DesignDynamicOutputs(RemoveResourceResult.Fields);
        }
    }
}

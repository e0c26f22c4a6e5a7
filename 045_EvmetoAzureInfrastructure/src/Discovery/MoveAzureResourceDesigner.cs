/*
 * Designs Move-AzureKaResource with three mandatory parameters: Connection, ResourceId and
 * NewResourceGroupId. It has no Search By choice and makes no provider calls.
 */
using Evmeto.Azure.Infrastructure.Extensions;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Azure.Infrastructure.Discovery
{
    public class MoveAzureResourceDesigner : AzureActivityDesigner
    {
        public MoveAzureResourceDesigner(IDesignContext context, IAzureServiceProvider provider) 
            : base(context, provider)
        {
        }

        public override void DesignActivity()
        {
            Context.AddParameter("Connection").WithDataType(typeof(System.Collections.Hashtable)).IsMandatory(true);
            Context.AddParameter("ResourceId").WithDisplayName("Resource ID").WithDataType(typeof(string))
                .IsMandatory(true);
            Context.AddParameter("NewResourceGroupId").WithDisplayName("New Resource Group ID").WithDataType(typeof(string))
                .IsMandatory(true);

            // The output is a single string type rather than a catalog of fields.
            Context.AddOutputType(typeof(string));
        }
    }
}

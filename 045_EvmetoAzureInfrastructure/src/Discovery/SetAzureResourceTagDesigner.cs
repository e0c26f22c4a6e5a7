/*
 * Designs Set-AzureKaResourceTag with a mandatory Connection, ResourceId and TagName, an optional
 * TagValue, and a wait time. The result is a single string output.
 */
using Evmeto.Azure.Infrastructure.Extensions;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Azure.Infrastructure.Discovery
{
    public class SetAzureResourceTagDesigner : AzureActivityDesigner
    {
        public SetAzureResourceTagDesigner(IDesignContext context, IAzureServiceProvider provider) 
            : base(context, provider)
        {
        }

        public override void DesignActivity()
        {
            Context.AddParameter("Connection").WithDataType(typeof(System.Collections.Hashtable)).IsMandatory(true);
            Context.AddParameter("ResourceId").WithDisplayName("Resource ID").WithDataType(typeof(string))
                .IsMandatory(true);
            Context.AddParameter("TagName").WithDisplayName("Tag Name").WithDataType(typeof(string))
                .IsMandatory(true);
            // TagValue is the only text parameter that is not mandatory, so a tag can be set
            // without a value.
            Context.AddParameter("TagValue").WithDisplayName("Tag Value").WithDataType(typeof(string));
            Context.AddParameter("WaitSeconds").WithDisplayName("Wait (seconds)").WithDataType(typeof(int))
                .WithDefaultValue(60);

            Context.AddOutputType(typeof(string));
        }
    }
}

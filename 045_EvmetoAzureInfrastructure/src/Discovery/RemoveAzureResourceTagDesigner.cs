/*
 * Designs Remove-AzureKaResourceTag with a mandatory Connection, ResourceId and TagName, plus an
 * optional wait time. The result is a single string output.
 */
using Evmeto.Azure.Infrastructure.Extensions;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Azure.Infrastructure.Discovery
{
    public class RemoveAzureResourceTagDesigner : AzureActivityDesigner
    {
        public RemoveAzureResourceTagDesigner(IDesignContext context, IAzureServiceProvider provider) 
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
            // WaitSeconds is the only optional parameter; it is typed int and defaults to 60 when
            // left unset.
            Context.AddParameter("WaitSeconds").WithDisplayName("Wait (seconds)").WithDataType(typeof(int))
                .WithDefaultValue(60);

            Context.AddOutputType(typeof(string));
        }
    }
}

/*
 * Designs Remove-AzureKaVm with Connection and VmId plus three mandatory bool switches that
 * control which attached resources are removed with the VM. It publishes the RemoveResourceResult
 * fields as its outputs, the same as single-resource removal.
 */
using Evmeto.Azure.Infrastructure.Common.AzureObject;
using Evmeto.Azure.Infrastructure.Extensions;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Azure.Infrastructure.Discovery
{
    public class RemoveAzureVmDesigner : AzureActivityDesigner
    {
        public RemoveAzureVmDesigner(IDesignContext context, IAzureServiceProvider provider) :
            base(context, provider)
        {
        }

        public override void DesignActivity()
        {
            Context.AddParameter("Connection").WithDataType(typeof(System.Collections.Hashtable)).IsMandatory(true);
            Context.AddParameter("VmId").WithDisplayName("VM ID").WithDataType(typeof(string))
                .IsMandatory(true);
            // The three switches are mandatory but each has a default: disks true, NICs true and
            // public IPs false. A user who accepts the defaults therefore removes disks and NICs
            // but keeps public IPs.
            Context.AddParameter("RemoveDisks").WithDisplayName("Remove Disks").WithDataType(typeof(bool))
                .WithDefaultValue(true).IsMandatory(true);
            Context.AddParameter("RemoveNics").WithDisplayName("Remove NICs").WithDataType(typeof(bool))
                .WithDefaultValue(true).IsMandatory(true);
            Context.AddParameter("RemovePublicIps").WithDisplayName("Remove Public IPs").WithDataType(typeof(bool))
                .WithDefaultValue(false).IsMandatory(true);

            // Outputs
            DesignDynamicOutputs(RemoveResourceResult.Fields);
        }
    }
}

/*
 * Deletes a network ACL using the ID given as its single input, which has the same name the create
 * command publishes, and returns only the response metadata.
 */
using Amazon.EC2;
using Evmeto.IntegrationPack.Amazon.EC2.Common;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class DeleteNetworkAclCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("Network ACL ID");
        }

        protected override global::Amazon.Runtime.ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new global::Amazon.EC2.Model.DeleteNetworkAclRequest
            {
                NetworkAclId = context["Network ACL ID"].AsString()
            };

            return context.DeleteNetworkAcl(request).ResponseMetadata;
        }
    }
}

/*
 * Creates a network ACL inside the VPC given as input and publishes the VPC ID, the new ACL's ID
 * and its default flag. DoExecute sends the request and hands the returned NetworkAcl to the
 * private Publish helper.
 */
using Amazon.EC2.Model;
using Amazon.Runtime;
using Evmeto.IntegrationPack.Amazon.EC2.Common;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class CreateNetworkAclCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("VPC ID");

            context.WithOutput("VPC ID");
            context.WithOutput("Network ACL ID");
            context.WithOutput("Default");
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new CreateNetworkAclRequest
                {
                    VpcId = context["VPC ID"].AsString()
                };

            var response = context.CreateNetworkAcl(request);

            // The VPC ID comes from the request, not the response, so it is published even when
            // the response carries no ACL.
            context.Publish("VPC ID", request.VpcId);
            Publish(context, response.NetworkAcl);

            return response.ResponseMetadata;
        }

        private void Publish(IExecuteContext context, NetworkAcl networkAcl)
        {
            // When the ACL is null, both ACL outputs are left unpublished and the call returns
            // normally.
            if (networkAcl == null)
            {
                return;
            }

            context.Publish("Network ACL ID", networkAcl.NetworkAclId);
            context.Publish("Default", networkAcl.IsDefault);
        }
    }
}

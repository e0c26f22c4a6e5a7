/*
 * Deletes an EC2 security group identified by the Group ID input and returns the response metadata
 * from the call.
 */
using Amazon.Runtime;
using Evmeto.IntegrationPack.Amazon.EC2.Common;
using Evmeto.IntegrationPack.Amazon.EC2.Extensions;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class DeleteSecurityGroupCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("Group ID");
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new global::Amazon.EC2.Model.DeleteSecurityGroupRequest
            {
                // The group is addressed by ID rather than by name, so the input must hold the
                // group's ID.
                GroupId = context["Group ID"].AsString()
            };

            var response = context.DeleteSecurityGroup(request);
            return response.ResponseMetadata;
        }
    }
}

/*
 * Creates a security group in a VPC from a name, description and VPC ID, all required, and
 * publishes only the group ID read directly from the response.
 */
using Amazon.EC2;
using Amazon.EC2.Model;
using Amazon.Runtime;
using Evmeto.IntegrationPack.Amazon.EC2.Common;
using Evmeto.IntegrationPack.Amazon.EC2.Extensions;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class CreateSecurityGroupCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("Name");
            context.WithInput("Description");
            context.WithInput("VPC ID");

            context.WithOutput("Group ID");
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new CreateSecurityGroupRequest
                {
                    VpcId = context["VPC ID"].AsString(),
                    Description = context["Description"].AsString(),
                    GroupName = context["Name"].AsString()
                };

            var response = context.CreateSecurityGroup(request);
            context.Publish("Group ID", response.GroupId);

            return response.ResponseMetadata;
        }
    }
}

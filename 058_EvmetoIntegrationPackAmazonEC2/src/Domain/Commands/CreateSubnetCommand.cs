/*
 * Creates a subnet in a VPC from a CIDR block and an optional availability zone, then publishes
 * eight attributes of the returned subnet. The VPC, CIDR block and zone are echoed from the
 * response rather than the request, so when no zone is given the output shows the zone EC2 chose.
 */
using Amazon.EC2.Model;
using Amazon.Runtime;
using Evmeto.IntegrationPack.Amazon.EC2.Common;
using Evmeto.IntegrationPack.Amazon.EC2.Extensions;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class CreateSubnetCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("VPC ID");
            context.WithInput("CIDR Block");
            // Zone is optional and is picked with the zone browser, then passed as read into
            // AvailabilityZone.
            context.WithInput("Zone").Optional().WithZoneBrowser();

            context.WithOutput("VPC ID");
            context.WithOutput("CIDR Block");
            context.WithOutput("Zone");
            context.WithOutput("Subnet ID");
            context.WithOutput("State");
            context.WithOutput("Available IP Address Count").AsNumber();
            context.WithOutput("Default for Availability Zone");
            context.WithOutput("Map Public IP On Launch");
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new CreateSubnetRequest
                {
                    VpcId = context["VPC ID"].AsString(),
                    CidrBlock = context["CIDR Block"].AsString(),
                    AvailabilityZone = context["Zone"].AsString()
                };

            var response = context.CreateSubnet(request);
            var subnet = response.Subnet;

            context.Publish("Subnet ID", subnet.SubnetId);
            context.Publish("State", subnet.State);
            context.Publish("VPC ID", subnet.VpcId);
            context.Publish("CIDR Block", subnet.CidrBlock);
            context.Publish("Zone", subnet.AvailabilityZone);
            // The available address count is declared as a number output, and the two boolean
            // flags that follow are published as returned.
            context.Publish("Available IP Address Count", subnet.AvailableIpAddressCount);
            context.Publish("Default for Availability Zone", subnet.DefaultForAz);
            context.Publish("Map Public IP On Launch", subnet.MapPublicIpOnLaunch);

            return response.ResponseMetadata;
        }
    }
}

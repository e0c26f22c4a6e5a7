/*
 * Creates an elastic network interface in a subnet and publishes eleven attributes of the
 * interface the response returns. DoExecute copies the subnet, description, private IP and
 * security group inputs into the request, sends it, and passes the ToDictionary map to a single
 * Publish call. The dictionary keys must match the output names declared in DoDesign exactly,
 * because they are the names the values are published under.
 */
using System.Collections.Generic;
using Amazon.EC2;
using Amazon.EC2.Model;
using Amazon.Runtime;
using Evmeto.IntegrationPack.Amazon.EC2.Common;
using Evmeto.IntegrationPack.Amazon.EC2.Extensions;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class CreateNetworkInterfaceCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("Subnet ID");
            context.WithInput("Description").Optional();
            context.WithInput("Security Groups").Optional();
            context.WithInput("Private IP").Optional();

            context.WithOutput("Network Interface ID");
            context.WithOutput("Subnet ID");
            context.WithOutput("Zone");
            context.WithOutput("VPC ID");
            context.WithOutput("Description");
            context.WithOutput("Owner");
            context.WithOutput("Status");
            context.WithOutput("Private IP");
            context.WithOutput("MAC Address");
            context.WithOutput("Private DNS");
            context.WithOutput("Source/Dest. Check");
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new CreateNetworkInterfaceRequest
                {
                    SubnetId = context["Subnet ID"].AsString(),
                    Description = context["Description"].AsString(),
                    PrivateIpAddress = context["Private IP"].AsString(),
                    Groups = context["Security Groups"].AsStringList()
                };

            CreateNetworkInterfaceResponse response = context.CreateNetworkInterface(request);
            context.Publish(ToDictionary(response.NetworkInterface));

            return response.ResponseMetadata;
        }

        /// <summary>
        /// Maps each attribute to its output name: "Zone" comes from AvailabilityZone, "Owner" from
        /// OwnerId and "Status" from Status. Adding an output therefore needs both a DoDesign entry
        /// and a key here.
        /// </summary>
        private static Dictionary<string, object> ToDictionary(NetworkInterface source)
        {
            return new Dictionary<string, object>
                {
                    {"Network Interface ID", source.NetworkInterfaceId},
                    {"Zone", source.AvailabilityZone},
                    {"Subnet ID", source.SubnetId},
                    {"VPC ID", source.VpcId},
                    {"Description", source.Description},
                    {"Owner", source.OwnerId},
                    {"Status", source.Status},
                    {"Private IP", source.PrivateIpAddress},
                    {"Private DNS", source.PrivateDnsName},
                    {"MAC Address", source.MacAddress},
                    {"Source/Dest. Check", source.SourceDestCheck},
                };
        }
    }
}

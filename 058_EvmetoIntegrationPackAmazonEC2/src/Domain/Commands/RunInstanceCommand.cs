/*
 * Launches EC2 instances from an AMI and publishes the reservation and per-instance details.
 * DoDesign declares inputs with their defaults and the outputs; DoExecute builds a
 * RunInstancesRequest from the inputs, adds placement, IAM profile and root-volume settings only
 * when their inputs are present, sends it, then publishes the reservation fields once and one
 * dictionary per launched instance built by ToDictionary. DefaultVolumeSize is shared by the
 * design default and the execute-time fallback so the two agree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Amazon.EC2;
using Amazon.EC2.Model;
using Evmeto.Common.Extensions;
using Evmeto.Common.Integration.Extensions;
using Evmeto.IntegrationPack.Amazon.EC2.Extensions;
using Evmeto.IntegrationPack.Amazon.EC2.Common;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    /// <summary>
    /// Launches a number of instances. 
    /// </summary>
    public class RunInstanceCommand : CommandBase
    {
        /// <summary>
        /// Root volume size in GiB, used both as the design default and as the fallback when the
        /// size is read at execution, so changing it moves both together.
        /// </summary>
        private const int DefaultVolumeSize = 30;
        
        protected override void DoDesign(IDesignContext context)
        {
            // Inputs
            context.WithInput("AMI ID");
            // This one value feeds both MinCount and MaxCount, so the default of 1 launches a
            // single instance.
            context.WithInput("Number of Instances").WithDefault(1);
            context.WithInput("Instance Type").Optional().WithInstanceTypeBrowser().WithDefaultInstanceType();
            context.WithInput("Launch as an EBS-Optimized Instance").Optional().WithBooleanBrowser().WithDefault(false);
            context.WithInput("Subnet ID").Optional();
            context.WithInput("Zone").Optional().WithZoneBrowser();
            context.WithInput("Tenancy").Optional().WithListBrowser("default", "dedicated").WithDefault("default");
            context.WithInput("Placement Group").Optional();
            context.WithInput("Client Token").Optional();
            context.WithInput("Monitoring").Optional().WithBooleanBrowser().WithDefault(false);
            context.WithInput("User Data").Optional();
            context.WithInput("Disable Termination Protection").Optional().WithBooleanBrowser().WithDefault(false);
            context.WithInput("Shutdown Behavior").Optional().WithListBrowser("stop", "terminate").WithDefault("stop");
            context.WithInput("Primary IP").Optional();
            context.WithInput("Root Volume Size (GiB)").Optional().WithDefault(DefaultVolumeSize);
            context.WithInput("Root Volume Type").Optional().WithVolumeTypeBrowser().WithDefault(VolumeType.Gp2);
            context.WithInput("IAM Role").Optional();
            context.WithInput("Key Pair Name").Optional();
            context.WithInput("Security Groups").Optional();

            // Outputs
            context.WithOutput("AMI ID");
            context.WithOutput("Reservation");
            context.WithOutput("Requester ID");
            context.WithOutput("Owner");

            context.WithOutput("Instance Count").AsNumber();
            context.WithOutput("Instance ID");
            context.WithOutput("AMI ID");
            context.WithOutput("State");
            context.WithOutput("Private DNS");
            context.WithOutput("Public DNS");
            context.WithOutput("Key Pair Name");
            context.WithOutput("Launch Index");
            context.WithOutput("Product Code");
            context.WithOutput("Instance Type");
            context.WithOutput("Launch Time").AsDateTime();
            context.WithOutput("Placement Group");
            context.WithOutput("Platform");
            context.WithOutput("Private IP");
            context.WithOutput("Public IP");
            context.WithOutput("Source/Dest. Check");
            context.WithOutput("Security Group ID");
            context.WithOutput("Security Group Name");
            context.WithOutput("Architecture");
            context.WithOutput("Root Device Type");
            context.WithOutput("Root Device");
            context.WithOutput("Spot Instance Request ID");
            context.WithOutput("Tags");
            context.WithOutput("Client Token");
            context.WithOutput("Network Interface ID");
            context.WithOutput("VPC ID");
        }

        protected override global::Amazon.Runtime.ResponseMetadata DoExecute(IExecuteContext context)
        {
            // MinCount and MaxCount both come from Number of Instances, so a value of 3 asks EC2
            // for exactly 3, and EC2 launches none if it cannot launch all 3. User Data goes
            // through AsBase64String because RunInstances takes user data base64-encoded.
            var request = new RunInstancesRequest
            {
                ClientToken = context["Client Token"].AsString(),
                DisableApiTermination = context["Disable Termination Protection"].AsBoolean(),
                ImageId = context["AMI ID"].AsString(),
                InstanceInitiatedShutdownBehavior = ShutdownBehavior.FindValue(context["Shutdown Behavior"].AsString()),
                EbsOptimized = context["Launch as an EBS-Optimized Instance"].AsBoolean(),
                InstanceType = context["Instance Type"].AsInstanceType(),
                KeyName = context["Key Pair Name"].AsString(),
                MaxCount = context["Number of Instances"].AsInt32(),
                MinCount = context["Number of Instances"].AsInt32(),
                Monitoring = context["Monitoring"].AsBoolean(),
                PrivateIpAddress = context["Primary IP"].AsString(),
                SecurityGroupIds = context["Security Groups"].AsStringList(),
                SubnetId = context["Subnet ID"].AsString(),
                UserData = context["User Data"].AsBase64String()
            };

            // Add optional tenancy/zone/placement group inputs
            if (context.HasInput("Tenancy", "Zone", "Placement Group"))
            {
                // Zone, placement group and tenancy share one Placement object; once HasInput lets
                // this block run, all three are filled from their inputs, and Tenancy.FindValue
                // turns the text "default" or "dedicated" into the SDK constant.
                request.Placement = new Placement
                {
                    AvailabilityZone = context["Zone"].AsString(),
                    GroupName = context["Placement Group"].AsString(),
                    Tenancy = Tenancy.FindValue(context["Tenancy"].AsString())
                };
            }
            
            // Add optional IAM role
            if (context.HasInput("IAM Role"))
            {
                // The IAM Role input is sent as the instance profile name, not as an ARN.
                request.IamInstanceProfile = new IamInstanceProfileSpecification
                {
                    Name = context["IAM Role"].AsString()
                };
            }

            // Add optional root disk metadata
            if (context.HasInput("Root Volume Type") || context.HasInput("Root Volume Size (GiB)"))
            {
                // Either root volume input is enough to enter this block; each value is then read
                // through GetValueOrDefault with DefaultVolumeSize or Gp2 as its fallback, so a
                // size of 100 with no type set pairs 100 GiB with the Gp2 fallback.
                var diskSize = context.GetValueOrDefault("Root Volume Size (GiB)", DefaultVolumeSize).AsInt32();
                var volumeType = context.GetValueOrDefault("Root Volume Type", VolumeType.Gp2).AsVolumeType();
                var blockDeviceMappings = new List<BlockDeviceMapping>();
                // The single mapping is keyed to the fixed device name /dev/sda1, so it sets the
                // size and type of whatever volume the AMI maps at that name.
                blockDeviceMappings.Add(new BlockDeviceMapping { Ebs = new EbsBlockDevice { VolumeSize = diskSize, VolumeType = volumeType }, DeviceName = "/dev/sda1" });
                request.BlockDeviceMappings = blockDeviceMappings;
            }
            
            var response = context.RunInstances(request);
            var reservation = response.Reservation;

            // Reservation-level values are published once per run, before the per-instance
            // outputs.
            context.Publish("Reservation", reservation.ReservationId);
            context.Publish("Requester ID", reservation.RequesterId);
            context.Publish("Owner", reservation.OwnerId);

            // Output a number of objects. One object will be returned for every instance started.
            var instances = reservation.Instances.Select(ToDictionary);
            // Select is deferred, so ToDictionary runs only as PublishRange enumerates the
            // instances, giving one dictionary per launched instance; the value PublishRange
            // returns is what gets published as Instance Count.
            context.Publish("Instance Count", context.PublishRange(instances));

            return response.ResponseMetadata;
        }
        
        /// <summary>
        /// Flattens an Instance into values keyed by the output names declared in DoDesign.
        /// List-valued fields such as product codes, security groups and network interfaces are
        /// each joined by ToCsv into one string, and a null Placement yields an empty placement
        /// group instead of a null dereference.
        /// </summary>
        private static IDictionary<string, object> ToDictionary(Instance source)
        {
            return new Dictionary<string, object>
            {
                {"Instance ID", source.InstanceId},
                {"AMI ID", source.ImageId},
                {"State", source.State.Name},
                {"Private DNS", source.PrivateDnsName},
                {"Public DNS", source.PublicDnsName},
                {"Key Pair Name", source.KeyName},
                {"Launch Time", source.LaunchTime},
                {"Launch Index", source.AmiLaunchIndex},
                {"Product Code", source.ProductCodes.Select(x => x.ProductCodeId).ToCsv()},
                {"Instance Type", source.InstanceType},
                {"Placement Group", source.Placement != null ? source.Placement.GroupName : string.Empty},
                {"Kernel ID", source.KernelId},
                {"RAM Disk ID", source.RamdiskId},
                {"Platform", source.Platform},
                {"Private IP", source.PrivateIpAddress},
                {"Public IP", source.PublicIpAddress},
                {"Source/Dest. Check", source.SourceDestCheck},
                {"Security Group ID", source.SecurityGroups.Select(x => x.GroupId).ToCsv()},
                {"Security Group Name", source.SecurityGroups.Select(x => x.GroupName).ToCsv()},
                {"Architecture", source.Architecture},
                {"Root Device", source.RootDeviceName},
                {"Root Device Type", source.RootDeviceType},
                {"Spot Instance Request ID", source.SpotInstanceRequestId},
                {"Tags", source.Tags.GetDisplayValue()},
                {"Client Token", source.ClientToken},
                {"Network Interface ID", source.NetworkInterfaces.Select(x => x.NetworkInterfaceId).ToCsv()},
                {"VPC ID", source.VpcId}
            };
        }
    }
}

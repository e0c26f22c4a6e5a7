/*
 * Creates an EBS volume in a zone, optionally from a snapshot, and publishes the volume's
 * attributes from the response. The design depends on the current "Volume Type" value: for Io1 it
 * adds a required IOPS input and gives capacity a default of 10; for other types capacity is
 * optional with no default. DoExecute repeats the same Io1 check, so IOPS is read and sent only
 * when that input exists.
 */
using Amazon.EC2;
using Amazon.EC2.Model;
using Amazon.Runtime;
using Evmeto.IntegrationPack.Amazon.EC2.Common;
using Evmeto.IntegrationPack.Amazon.EC2.Extensions;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class CreateVolumeCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("Zone")
                   .WithZoneBrowser();

            // Volume Type defaults to Gp2 and is marked with WithRedesign, and its value drives
            // the branch below, so the declared inputs change with the chosen type.
            context.WithInput("Volume Type")
                   .WithVolumeTypeBrowser()
                   .WithDefault(VolumeType.Gp2)
                   .WithRedesign();

            if (context["Volume Type"].AsVolumeType() == VolumeType.Io1)
            {
                context.WithInput("IOPS");
                // With Io1 selected and no capacity entered, the default of 10 becomes the Size
                // sent in the request.
                context.WithInput("Capacity (GiB)")
                       .Optional()
                       .WithDefault(10);
            }
            else
            {
                context.WithInput("Capacity (GiB)")
                       .Optional();
            }

            context.WithInput("Snapshot ID").Optional();
            
            context.WithOutput("Volume ID");
            context.WithOutput("Capacity (GiB)").AsNumber();
            context.WithOutput("Snapshot ID");
            context.WithOutput("Zone");
            context.WithOutput("State");
            context.WithOutput("Created").AsDateTime();
            context.WithOutput("Volume Type");
            context.WithOutput("IOPS").AsNumber();
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new CreateVolumeRequest
            {
                AvailabilityZone = context["Zone"].AsString(),
                Size = context["Capacity (GiB)"].AsInt32(),
                SnapshotId = context["Snapshot ID"].AsString(),
                VolumeType = context["Volume Type"].AsVolumeType()
            };

            // For any type other than Io1, Iops is left unset on the request.
            if (context["Volume Type"].AsVolumeType() == VolumeType.Io1)
            {
                request.Iops = context["IOPS"].AsInt32();
            }

            var response = context.CreateVolume(request);
            Volume volume = response.Volume;

            context.Publish("Zone", volume.AvailabilityZone);
            context.Publish("Volume ID", volume.VolumeId);
            context.Publish("Capacity (GiB)", volume.Size);
            context.Publish("Snapshot ID", volume.SnapshotId);
            context.Publish("State", volume.State);
            context.Publish("Created", volume.CreateTime);
            context.Publish("Volume Type", volume.VolumeType); 
            context.Publish("IOPS", volume.Iops); 

            return response.ResponseMetadata;
        }
    }
}

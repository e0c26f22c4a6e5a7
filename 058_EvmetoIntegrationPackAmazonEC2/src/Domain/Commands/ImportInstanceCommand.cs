/*
 * Starts an EC2 import of a disk image as a new instance. DoDesign declares six required inputs
 * describing the image and the target machine, nine optional launch settings, and the task fields
 * published back. DoExecute builds one ImportInstanceRequest holding a launch specification and a
 * single disk image. It adds a placement only when a zone was supplied, sends the request, and
 * publishes the returned conversion task, plus instance details when the task carries them.
 */
using System;
using System.Collections.Generic;
using Amazon.EC2;
using Amazon.EC2.Model;
using Amazon.Runtime;
using Evmeto.IntegrationPack.Amazon.EC2.Common;
using Evmeto.IntegrationPack.Amazon.EC2.Extensions;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class ImportInstanceCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("Architecture").WithArchitectureBrowser();
            context.WithInput("Instance Type").WithInstanceTypeBrowser();
            context.WithInput("Image Size (bytes)");
            // The format list offers the SDK's VMDK, RAW and VHD constants.
            context.WithInput("Image Format").WithListBrowser(DiskImageFormat.VMDK, DiskImageFormat.RAW, DiskImageFormat.VHD);
            context.WithInput("Import Manifest URL");
            context.WithInput("Capacity (GiB)");

            context.WithInput("Description").Optional();
            context.WithInput("Security Groups").Optional();
            context.WithInput("User Data").Optional();
            context.WithInput("Zone").Optional().WithZoneBrowser();
            context.WithInput("Monitoring").Optional().WithBooleanBrowser();
            context.WithInput("Subnet ID").Optional();
            // Shutdown behaviour is limited to the SDK's stop and terminate constants.
            context.WithInput("On Instance Initiated Shutdown").Optional().WithListBrowser(ShutdownBehavior.Stop, ShutdownBehavior.Terminate);
            context.WithInput("Private IP").Optional();
            context.WithInput("AMI Description").Optional();

            context.WithOutput("Conversion Task ID");
            context.WithOutput("Expiration Time").AsDateTime();
            context.WithOutput("State");
            context.WithOutput("Status Message");
            context.WithOutput("Instance ID");
            context.WithOutput("Platform");
            context.WithOutput("Description");
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            // Optional inputs are read with no presence checks and copied as they are; only Zone
            // is checked below. Security Groups is read as a list into GroupIds, and User Data is
            // wrapped in a UserData object.
            var request = new ImportInstanceRequest
            {
                Description = context["Description"].AsString(),
                LaunchSpecification = new ImportInstanceLaunchSpecification
                {
                    Architecture = context["Architecture"].AsString(),
                    InstanceInitiatedShutdownBehavior = context["On Instance Initiated Shutdown"].AsString(),
                    GroupIds = context["Security Groups"].AsStringList(),
                    UserData = new UserData { Data = context["User Data"].AsString() },
                    InstanceType = context["Instance Type"].AsInstanceType(),
                    Monitoring = context["Monitoring"].AsBoolean(),
                    SubnetId = context["Subnet ID"].AsString(),
                    PrivateIpAddress = context["Private IP"].AsString()
                },
                DiskImages = new List<DiskImage>{ new DiskImage
                {
                    // AMI Description goes on the disk image, separate from the request-level
                    // Description. Image size is in bytes and volume capacity in GiB, both read as
                    // Int64; for example, a 10 GiB volume is entered as 10, not 10737418240.
                    Description = context["AMI Description"].AsString(),
                    Image = new DiskImageDetail
                    {
                        Bytes = context["Image Size (bytes)"].AsInt64(),
                        Format = context["Image Format"].AsString(),
                        ImportManifestUrl = context["Import Manifest URL"].AsString()
                    },
                    Volume = new VolumeDetail
                    {
                        Size = context["Capacity (GiB)"].AsInt64()
                    }
                } }
            };

            // Placement is set only when a zone was given; without one, the launch specification
            // carries no Placement object at all.
            if (context.HasInput("Zone"))
            {
                request.LaunchSpecification.Placement = new Placement
                {
                    AvailabilityZone = context["Zone"].AsString()
                };
            }

            var response = context.ImportInstance(request);
            var task = response.ConversionTask;

            context.Publish("Conversion Task ID", task.ConversionTaskId);
            // ExpirationTime arrives as a string and is parsed with DateTime.Parse under the
            // current culture. A value it cannot read throws FormatException after the import has
            // already been requested.
            context.Publish("Expiration Time", DateTime.Parse(task.ExpirationTime));
            context.Publish("State", task.State);
            context.Publish("Status Message", task.StatusMessage);

            // Instance outputs are published only when the task has an ImportInstance part;
            // otherwise Instance ID, Platform and Description stay unpublished.
            if (task.ImportInstance != null)
            {
                var instance = task.ImportInstance;

                context.Publish("Instance ID", instance.InstanceId);
                context.Publish("Platform", instance.Platform);
                context.Publish("Description", instance.Description);
            }

            return response.ResponseMetadata;
        }
    }
}

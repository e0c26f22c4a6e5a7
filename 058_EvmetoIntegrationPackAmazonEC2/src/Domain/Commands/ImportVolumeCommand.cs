/*
 * Starts an import of a disk image into a new EBS volume in a chosen zone. DoExecute reads the
 * zone, format, sizes and manifest URL into one ImportVolumeRequest and sends it. It then walks
 * the returned conversion task, publishing each level only when it is present: first the task
 * fields, then the volume import, then its image and disk parts.
 */
using Amazon.EC2;
using Amazon.EC2.Model;
using Amazon.Runtime;
using Evmeto.IntegrationPack.Amazon.EC2.Common;
using System;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class ImportVolumeCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("Zone").WithZoneBrowser();
            // Here the format list is built from ToString() of each SDK constant, whereas
            // ImportInstanceCommand passes the constants directly.
            context.WithInput("Image Format").WithListBrowser(DiskImageFormat.VMDK.ToString(), DiskImageFormat.RAW.ToString(), DiskImageFormat.VHD.ToString());
            context.WithInput("Image Size (bytes)");
            context.WithInput("Import Manifest URL");
            context.WithInput("Description").Optional();
            context.WithInput("Capacity (GiB)");

            context.WithOutput("Conversion Task ID");
            context.WithOutput("Expiration Time").AsDateTime();
            context.WithOutput("Zone");
            context.WithOutput("Description");
            // Bytes Converted and Capacity are declared as numbers, while the image size output
            // carries no AsNumber.
            context.WithOutput("Bytes Converted").AsNumber();
            context.WithOutput("Capacity (GiB)").AsNumber();
            context.WithOutput("Volume ID");
            context.WithOutput("Image Format");
            context.WithOutput("Import Manifest URL");
            context.WithOutput("Image Size (bytes)");
            context.WithOutput("State");
            context.WithOutput("Status Message");
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            // Both sizes are read with AsInt64, so image sizes above 2147483647 bytes, the Int32
            // limit of roughly 2 GiB, still fit. Description is optional and copied as it is read.
            var request = new ImportVolumeRequest
            {
                AvailabilityZone = context["Zone"].AsString(),
                Description = context["Description"].AsString(),
                Volume = new VolumeDetail { Size = context["Capacity (GiB)"].AsInt64() },
                Image = new DiskImageDetail{ Bytes = context["Image Size (bytes)"].AsInt64(), Format = context["Image Format"].AsString(), ImportManifestUrl = context["Import Manifest URL"].AsString() }
            };
            var response = context.ImportVolume(request);
            var task = response.ConversionTask;

            // Each nested part is null-checked, so a missing task, volume, image or disk leaves
            // its outputs unpublished instead of throwing.
            if (task != null) 
            { 
                context.Publish("Conversion Task ID", task.ConversionTaskId);
                // DateTime.Parse runs under the current culture and throws FormatException on a
                // string it cannot read.
                context.Publish("Expiration Time", DateTime.Parse(task.ExpirationTime));
                context.Publish("State", task.State);
                context.Publish("Status Message", task.StatusMessage);

                var volume = task.ImportVolume;

                if (volume != null)
                {
                    context.Publish("Bytes Converted", volume.BytesConverted);
                    context.Publish("Zone", volume.AvailabilityZone);
                    context.Publish("Description", volume.Description);

                    var image = volume.Image;

                    if (image != null)
                    { 
                        context.Publish("Image Format", image.Format);
                        context.Publish("Image Size (bytes)", image.Size);
                        context.Publish("Import Manifest URL", image.ImportManifestUrl);
                    }

                    var disk = volume.Volume;

                    if (disk != null)
                    { 
                        // Volume ID and capacity come from the disk part of the response, not from
                        // the request.
                        context.Publish("Volume ID", disk.Id);
                        context.Publish("Capacity (GiB)", disk.Size);
                    }
                }
            }

            return response.ResponseMetadata;
        }
    }
}

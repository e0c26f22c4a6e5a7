/*
 * Lists EC2 machine images through the DescribeImages call and publishes one row per image. A
 * static constructor builds the shared filter table once. DoDesign hands that table to the design
 * context and declares a numeric count output plus one output per image field. DoExecute passes
 * the same table to GetFilters to build the request, flattens each returned Image into a
 * dictionary keyed by the output names, and publishes the value PublishRange returns for those
 * rows as AMI Count.
 */
namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    using global::Amazon.EC2.Model;
    using global::Amazon.Runtime;
    using Extensions;
    using Evmeto.Common.Extensions;
    using Evmeto.IntegrationPack.Amazon.EC2.Common;
    using Evmeto.IntegrationPack.Amazon.EC2.Extensions;
    using System.Collections.Generic;
    using System.Linq;

    public class DescribeImagesCommand : CommandBase
    {
        /// <summary>
        /// Static and shared by every instance of the command, and filled only by the static
        /// constructor. Each FilterMap pairs the display name shown to the user with the EC2 filter
        /// name sent in the request, so DoDesign and DoExecute work from the same list.
        /// </summary>
        private static List<FilterMap> _filters;

        protected override void DoDesign(IDesignContext context)
        {
            context.WithFilters(_filters);
            // Only the count output is declared as a number; every other output carries one
            // per-image value, and its name is the key ToDictionary writes.
            context.WithOutput("AMI Count").AsNumber();
            context.WithOutput("AMI ID");
            context.WithOutput("Source");
            context.WithOutput("Status");
            context.WithOutput("Owner");
            context.WithOutput("Product Code");
            context.WithOutput("Architecture");
            context.WithOutput("Image Type");
            context.WithOutput("Kernel ID");
            context.WithOutput("RAM Disk ID");
            context.WithOutput("Platform");
            context.WithOutput("State Reason Code");
            context.WithOutput("State Reason Message");
            context.WithOutput("Owner Alias");
            context.WithOutput("AMI Name");
            context.WithOutput("Description");
            context.WithOutput("Root Device Type");
            context.WithOutput("Root Device");
            context.WithOutput("Virtualization");
            context.WithOutput("Hypervisor");
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            // GetFilters reads the user's filter values against the same table given to
            // WithFilters in DoDesign, so both calls must use _filters for the display names to
            // line up.
            var request = new DescribeImagesRequest
            {
                Filters = context.GetFilters(_filters)
            };

            var response = context.DescribeImages(request);
            // Select is lazy: ToDictionary runs for each image only when PublishRange enumerates
            // the sequence, and an empty Images list yields no rows at all.
            var output = response.Images.Select(ToDictionary);

            // The value PublishRange returns for the rows is stored under the numeric count output
            // declared in DoDesign.
            context.Publish("AMI Count", context.PublishRange(output));

            return response.ResponseMetadata;
        }

        /// <summary>
        /// Builds one row whose keys repeat the per-image output names from DoDesign. Product codes
        /// are joined into a single string with ToCsv. The two state-reason fields fall back to an
        /// empty string when the image has no StateReason, so an image without one still yields a
        /// row with empty reason columns instead of failing on a null.
        /// </summary>
        private static IDictionary<string, object> ToDictionary(Image image)
        {
            return new Dictionary<string, object>
            {
                { "AMI ID", image.ImageId },
                { "Source", image.ImageLocation },
                { "Status", image.State },
                { "Owner", image.OwnerId },
                { "Product Code", image.ProductCodes.Select(product => product.ProductCodeId).ToCsv() },
                { "Architecture", image.Architecture },
                { "Image Type", image.ImageType },
                { "Kernel ID", image.KernelId },
                { "RAM Disk ID", image.RamdiskId },
                { "Platform", image.Platform },
                { "State Reason Code", image.StateReason != null ? image.StateReason.Code : string.Empty },
                { "State Reason Message", image.StateReason != null ? image.StateReason.Message : string.Empty },
                { "Owner Alias", image.ImageOwnerAlias },
                { "AMI Name", image.Name },
                { "Description", image.Description },
                { "Root Device Type", image.RootDeviceType },
                { "Root Device", image.RootDeviceName },
                { "Virtualization", image.VirtualizationType },
                { "Hypervisor", image.Hypervisor },
            };
        }

        /// <summary>
        /// Runs once, before the class is first used, so _filters is filled before DoDesign or
        /// DoExecute can read it. The first argument of each FilterMap is the display name and the
        /// second the EC2 filter name. Entries built with WithValues carry a fixed list of choices,
        /// for example Status offers available, pending and failed, and Architecture takes its list
        /// from Options.Architectures. Entries without WithValues or WithBoolean, such as Tag Key,
        /// take no preset choices.
        /// </summary>
        static DescribeImagesCommand()
        {
            _filters = new List<FilterMap>();
            _filters.Add(new FilterMap("Architecture", "architecture").WithValues(Options.Architectures));
            _filters.Add(new FilterMap("Delete On Termination", "block-device-mapping.delete-on-termination").WithBoolean());
            _filters.Add(new FilterMap("Device Name", "block-device-mapping.device-name"));
            _filters.Add(new FilterMap("Snapshot ID", "block-device-mapping.snapshot-id"));
            _filters.Add(new FilterMap("Capacity (GiB)", "block-device-mapping.volume-size"));
            _filters.Add(new FilterMap("Volume Type", "block-device-mapping.volume-type").WithValues(new List<object> { "standard", "io1" }));
            _filters.Add(new FilterMap("Description", "description"));
            _filters.Add(new FilterMap("AMI ID", "image-id"));
            _filters.Add(new FilterMap("Image Type", "image-type").WithValues(new List<object> { "machine", "kernel", "ramdisk" }));
            _filters.Add(new FilterMap("Is Public", "is-public").WithBoolean());
            _filters.Add(new FilterMap("Kernel ID", "kernel-id"));
            _filters.Add(new FilterMap("Source", "manifest-location"));
            _filters.Add(new FilterMap("AMI Name", "name"));
            _filters.Add(new FilterMap("Owner Alias", "owner-alias"));
            _filters.Add(new FilterMap("Owner", "owner-id"));
            _filters.Add(new FilterMap("Platform", "platform").WithValues(new List<object> { "windows" }));
            _filters.Add(new FilterMap("Product Code", "product-code"));
            _filters.Add(new FilterMap("Product Type", "product-code.type"));
            _filters.Add(new FilterMap("RAM Disk ID", "ramdisk-id"));
            _filters.Add(new FilterMap("Root Device", "root-device-name"));
            _filters.Add(new FilterMap("Root Device Type", "root-device-type").WithValues(new List<object> { "ebs", "instance-store" }));
            _filters.Add(new FilterMap("Status", "state").WithValues(new List<object> { "available", "pending", "failed" }));
            _filters.Add(new FilterMap("State Reason Code", "state-reason-code"));
            _filters.Add(new FilterMap("State Reason Message", "state-reason-message"));
            _filters.Add(new FilterMap("Tag Key", "tag-key"));
            _filters.Add(new FilterMap("Tag Value", "tag-value"));
            _filters.Add(new FilterMap("Virtualization", "virtualization-type").WithValues(new List<object> { "paravirtual", "hvm" }));
            _filters.Add(new FilterMap("Hypervisor", "hypervisor").WithValues(new List<object> { "ovm", "xen" }));
        }
    }
}

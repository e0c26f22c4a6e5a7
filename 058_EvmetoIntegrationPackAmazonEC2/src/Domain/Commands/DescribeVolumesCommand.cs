/*
 * Lists EBS volumes. DoDesign declares filters and columns. DoExecute sends a
 * DescribeVolumesRequest built from the chosen filters, projects each volume through ToDictionary,
 * and publishes the rows plus VolumeCount. Attachments are flattened into one text column: each
 * attachment is formatted with the private ToString overload and the results are joined with
 * ToCsv. The static _filterMap is shared by both phases.
 */
using System.Collections.Generic;
using System.Linq;
using Amazon.EC2;
using Amazon.EC2.Model;
using Amazon.Runtime;
using Evmeto.Common.Extensions;
using Evmeto.IntegrationPack.Amazon.EC2.Common;
using Evmeto.IntegrationPack.Amazon.EC2.Extensions;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class DescribeVolumesCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithFilters(_filterMap);
            context.WithOutput(Parameters.VolumeCount).AsNumber();
            context.WithOutput(Parameters.Attachments);
            context.WithOutput(Parameters.VolumeId);
            // "Capacity (GiB)" is a literal repeated in ToDictionary and in _filterMap as the size
            // filter; keep all three spellings identical.
            context.WithOutput("Capacity (GiB)").AsNumber();
            context.WithOutput(Parameters.SnapshotId);
            context.WithOutput(Parameters.AvailabilityZone);
            context.WithOutput(Parameters.CreateTime).AsDateTime();
            context.WithOutput(Parameters.State);
            context.WithOutput(Parameters.Tags);
            context.WithOutput(Parameters.VolumeType);
            context.WithOutput(Parameters.Iops).AsNumber();
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            List<Filter> filters = context.GetFilters(_filterMap);
            var request = new DescribeVolumesRequest
            {
                Filters = filters
            };
            DescribeVolumesResponse response = context.DescribeVolumes(request);
            IEnumerable<Dictionary<string, object>> result = response.Volumes.Select(ToDictionary);
            context.Publish(Parameters.VolumeCount, context.PublishRange(result));
            return response.ResponseMetadata;
        }

        private static Dictionary<string, object> ToDictionary(Volume volume)
        {
            return new Dictionary<string, object>
            {
                {Parameters.VolumeId, volume.VolumeId},
                {Parameters.Attachments, (volume.Attachments.Select(ToString)).ToCsv()},
                {"Capacity (GiB)", volume.Size},
                {Parameters.SnapshotId, volume.SnapshotId},
                {Parameters.AvailabilityZone, volume.AvailabilityZone},
                {Parameters.CreateTime, volume.CreateTime},
                {Parameters.Tags, volume.Tags.GetDisplayValue()},
                {Parameters.VolumeType, volume.VolumeType},
                {Parameters.Iops, volume.Iops},
                {Parameters.State, volume.State},
            };
        }

        /// <summary>
        /// Formats an attachment as instance ID and device separated by a colon; for example,
        /// instance i-0a1 on /dev/sdf gives "i-0a1:/dev/sdf". When either part is null, the result
        /// is an empty string rather than a partial value.
        /// </summary>
        private static string ToString(VolumeAttachment attachment)
        {
            return attachment.InstanceId != null && attachment.Device != null 
                ? "{0}:{1}".FormatWith(attachment.InstanceId, attachment.Device) 
                : string.Empty;
        }

        /// <summary>
        /// The attachment state, volume state and volume type filters take their choices from
        /// Options. DeviceName and InstanceId filter on attachment fields that appear in the output
        /// only inside the Attachments text column.
        /// </summary>
        private static readonly List<FilterMap> _filterMap = new List<FilterMap>
        {
            new FilterMap(Parameters.DeviceName, "attachment.device"), 
            new FilterMap(Parameters.InstanceId, "attachment.instance-id"), 
            new FilterMap(Parameters.AttachmentState, "attachment.status").WithValues(Options.AttachmentStates), 
            new FilterMap(Parameters.AvailabilityZone, "availability-zone"), 
            new FilterMap("Capacity (GiB)", "size"), 
            new FilterMap(Parameters.SnapshotId, "snapshot-id"), 
            new FilterMap(Parameters.State, "status").WithValues(Options.VolumeStates),  
            new FilterMap(Parameters.TagKey, "tag-key"), 
            new FilterMap(Parameters.TagValue, "tag-value"), 
            new FilterMap(Parameters.VolumeId, "volume-id"), 
            new FilterMap(Parameters.VolumeType, "volume-type").WithValues(Options.VolumeTypes), 
        };
    }
}

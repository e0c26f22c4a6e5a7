/*
 * Lists EBS snapshots for a workflow step. DoDesign declares the filter inputs and the output
 * columns. DoExecute turns the filters chosen at run time into a DescribeSnapshotsRequest, sends
 * it through the context, and publishes one row per returned snapshot plus a count. Both methods
 * read the same static _filterMap, so each display name maps to the same EC2 filter name in both
 * phases. ToDictionary builds each row, keyed by the names DoDesign declares as outputs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Amazon.EC2;
using Amazon.EC2.Model;
using Amazon.Runtime;
using Evmeto.IntegrationPack.Amazon.EC2.Common;
using Evmeto.IntegrationPack.Amazon.EC2.Extensions;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class DescribeSnapshotsCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithFilters(_filterMap);
            context.WithOutput(Parameters.SnapshotId);
            context.WithOutput(Parameters.VolumeId);
            context.WithOutput(Parameters.Status);
            // The literal names "Started", "Owner" and "Capacity (GiB)" are repeated as row keys
            // in ToDictionary, and the last two also in _filterMap. Renaming one place alone
            // breaks the match between declared outputs and row keys.
            context.WithOutput("Started").AsDateTime();
            context.WithOutput(Parameters.Progress).AsNumber();
            context.WithOutput("Owner");
            context.WithOutput("Capacity (GiB)").AsNumber();
            context.WithOutput(Parameters.Description);
            context.WithOutput(Parameters.OwnerAlias);
            context.WithOutput(Parameters.Tags);
            // The count is not a row column; DoExecute publishes it separately, from the value
            // PublishRange returns.
            context.WithOutput(Parameters.SnapshotCount).AsNumber();
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            var filters = context.GetFilters(_filterMap);
            var request = new DescribeSnapshotsRequest
            {
                Filters = filters
            };
            var response = context.DescribeSnapshots(request);
            // Select is lazy, so ToDictionary runs only when PublishRange enumerates the results.
            var results = response.Snapshots.Select(ToDictionary);
            context.Publish(Parameters.SnapshotCount, context.PublishRange(results));

            return response.ResponseMetadata;
        }

        private static IDictionary<string, object> ToDictionary(Snapshot snapshot)
        {
            return new Dictionary<string, object>
            {
                {Parameters.SnapshotId, snapshot.SnapshotId},
                {Parameters.VolumeId, snapshot.VolumeId},
                {"Started", snapshot.StartTime},
                {Parameters.Status, snapshot.State},
                {Parameters.Progress, snapshot.Progress},
                {"Owner", snapshot.OwnerId},
                {Parameters.OwnerAlias, snapshot.OwnerAlias},
                {"Capacity (GiB)", snapshot.VolumeSize},
                {Parameters.Description, snapshot.Description},
                {Parameters.Tags, snapshot.Tags.GetDisplayValue()}
            };
        }

        /// <summary>
        /// Each entry pairs a display name with the EC2 API filter name it becomes; Status offers
        /// only pending, completed and error.
        /// </summary>
        private static readonly List<FilterMap> _filterMap = new List<FilterMap>
        {
            new FilterMap(Parameters.Description, "description"),
            new FilterMap(Parameters.OwnerAlias, "owner-alias"),
            new FilterMap("Owner", "owner-id"), 
            new FilterMap(Parameters.Progress, "progress"), 
            new FilterMap(Parameters.SnapshotId, "snapshot-id"), 
            new FilterMap(Parameters.Status, "status").WithValues("pending", "completed", "error"), 
            new FilterMap(Parameters.TagKey, "tag-key"), 
            new FilterMap(Parameters.TagValue, "tag-value"), 
            new FilterMap(Parameters.VolumeId, "volume-id"), 
            new FilterMap("Capacity (GiB)", "volume-size"),
        };
    }
}

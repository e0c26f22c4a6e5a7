/*
 * Lists EC2 bundle tasks that match the chosen filters and publishes their fields and a count. The
 * filter map is shared between DoDesign and DoExecute. The per-task values are written by the
 * Publish helper inherited from BundleCommandBase, so the outputs declared here have to match the
 * names that helper uses.
 */
using System.Collections.Generic;
using Amazon.EC2.Model;
using Amazon.Runtime;
using Evmeto.IntegrationPack.Amazon.EC2.Common;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class DescribeBundleTasksCommand : BundleCommandBase
    {
        private static readonly List<FilterMap> _filterMap = new List<FilterMap>
        {
            new FilterMap("Bundle ID", "bundle-id"),
            new FilterMap("Error Code", "error-code"),
            new FilterMap("Error Message", "error-message"),
            new FilterMap("Instance ID", "instance-id"),
            new FilterMap("Progress", "progress"),
            new FilterMap("S3 Bucket", "s3-bucket"),
            new FilterMap("S3 Prefix", "s3-prefix"),
            new FilterMap("State", "state")
                .WithValues(Options.BundleTaskStates)
        };

        protected override void DoDesign(IDesignContext context)
        {
            context.WithFilters(_filterMap);
            context.WithOutput("Bundle Task Count").AsNumber();
            context.WithOutput("Instance ID");
            context.WithOutput("Bundle ID");
            context.WithOutput("State");
            context.WithOutput("Started");
            context.WithOutput("Updated");
            context.WithOutput("S3 Bucket");
            context.WithOutput("S3 Prefix");
            // Progress is declared as a number, as is the count; the other outputs are declared
            // without AsNumber.
            context.WithOutput("Progress").AsNumber();
            context.WithOutput("Error Code");
            context.WithOutput("Error Message");
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new DescribeBundleTasksRequest
            {
                Filters = context.GetFilters(_filterMap)
            };

            var response = context.DescribeBundleTasks(request);
            // The inherited helper publishes the tasks, and its return value is then published as
            // Bundle Task Count.
            var count = Publish(context, response.BundleTasks);
            context.Publish("Bundle Task Count", count);

            return response.ResponseMetadata;
        }
    }
}

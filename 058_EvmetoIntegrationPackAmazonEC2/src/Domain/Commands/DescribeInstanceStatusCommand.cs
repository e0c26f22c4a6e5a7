/*
 * Reports the status of one EC2 instance given by its ID. DoDesign declares the Instance ID input
 * and the outputs. DoExecute sends a DescribeInstanceStatus request for that single ID, narrowed
 * by the two event filters. It then publishes the instance fields directly and publishes its
 * scheduled events as rows counted under Event Count.
 */
namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    using global::Amazon.EC2.Model;
    using global::Amazon.Runtime;
    using Extensions;
    using Evmeto.IntegrationPack.Amazon.EC2.Common;
    using System.Collections.Generic;
    using System.Linq;

    public class DescribeInstanceStatusCommand : CommandBase
    {
        /// <summary>
        /// Maps the event display names to the event.code and event.description filter names used
        /// when the request is built.
        /// </summary>
        private static List<FilterMap> _filterMap = new List<FilterMap>
        {
            new FilterMap("Event Code", "event.code"),
            new FilterMap("Event Description", "event.description"),
        };

        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("Instance ID");
            context.WithOutput("Zone");
            context.WithOutput("Instance ID");
            context.WithOutput("Status");
            context.WithOutput("State");
            context.WithOutput("Event Count").AsNumber();
            context.WithOutput("Event Code");
            context.WithOutput("Event Description");
            context.WithOutput("Event Not After").AsDateTime();
            context.WithOutput("Event Not Before").AsDateTime();
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new DescribeInstanceStatusRequest
            {
                Filters = context.GetFilters(_filterMap)
            };

            // Only the one ID read from the Instance ID input is requested.
            request.InstanceIds.Add(context["Instance ID"].AsString());

            var result = context.DescribeInstanceStatus(request);
            // Only the first status is used. If none comes back, no output is published, and only
            // the response metadata is returned.
            var instance = result.InstanceStatuses.FirstOrDefault();

            if (instance != null)
            {
                context.Publish("Instance ID", instance.InstanceId);
                context.Publish("Zone", instance.AvailabilityZone);
                context.Publish("State", instance.InstanceState.Name);
                context.Publish("Status", instance.Status.Status);

                // Each event becomes a row whose keys match the event outputs. Not Before and Not
                // After go to outputs declared as date-times in DoDesign.
                var events = instance.Events.Select(x => new Dictionary<string, object>
            {
                { "Event Code", x.Code },
                { "Event Description", x.Description },
                { "Event Not Before", x.NotBefore },
                { "Event Not After", x.NotAfter },
            });

                context.Publish("Event Count", context.PublishRange(events));
            }

            return result.ResponseMetadata;
        }
    }
}

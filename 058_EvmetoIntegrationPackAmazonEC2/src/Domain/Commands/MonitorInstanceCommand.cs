/*
 * Turns on monitoring for one or more instances. It publishes one row per returned instance
 * holding its ID and monitoring state, and publishes the value PublishRange returns as Instance
 * Count.
 */
using System.Collections.Generic;
using System.Linq;
using Amazon.EC2.Model;
using Amazon.Runtime;
using Evmeto.IntegrationPack.Amazon.EC2.Common;
using Evmeto.IntegrationPack.Amazon.EC2.Extensions;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class MonitorInstanceCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("Instance ID");

            context.WithOutput("Instance ID");
            context.WithOutput("State");
            context.WithOutput("Instance Count");
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new MonitorInstancesRequest();
            // The Instance ID input is read as a list, so several IDs can be sent in one call.
            request.InstanceIds.AddRange(context["Instance ID"].AsStringList());

            var response = context.MonitorInstances(request);
            // Each row's keys match the output names declared in DoDesign. The Select is lazy, so
            // it runs only when PublishRange enumerates it.
            var table = response.InstanceMonitorings.Select(x => new Dictionary<string, object>{ { "Instance ID", x.InstanceId }, { "State", x.Monitoring.State } });

            context.Publish("Instance Count", context.PublishRange(table));

            return response.ResponseMetadata;
        }

        public void ToDictionary(InstanceMonitoring instanceMonitoring)
        {
            
        }
    }
}

/*
 * Orchestrator activity that turns off detailed monitoring for one or more EC2 instances. The
 * Instance ID input is read as a list and sent in a single request. Each returned monitoring
 * record is then published with its state.
 */
using System.Collections.Generic;
using System.Linq;
using Amazon.EC2.Model;
using Amazon.Runtime;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.IntegrationPack.Amazon.EC2.Common;
using Evmeto.IntegrationPack.Amazon.EC2.Extensions;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class UnmonitorInstanceAction : CommandBase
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
            var request = new UnmonitorInstancesRequest();

            request.InstanceIds.AddRange(context["Instance ID"].AsStringList());

            var response = context.UnmonitorInstances(request);

            // Keys must match the output names declared in DoDesign so that each record fills
            // those outputs.
            var results = response.InstanceMonitorings.Select(x => new Dictionary<string, object>
            {
                { "Instance ID", x.InstanceId },
                { "State", x.Monitoring.State }
            });

            // Instance Count receives whatever PublishRange returns for the records.
            context.Publish("Instance Count", context.PublishRange(results));

            return response.ResponseMetadata;
        }
    }
}

/*
 * Stops one or more EC2 instances, optionally forced, and publishes, for each instance in the
 * response, its ID with its current and previous state names, then publishes the value
 * PublishRange returns as the instance count.
 */
using System.Collections.Generic;
using System.Linq;
using Amazon.EC2.Model;
using Evmeto.IntegrationPack.Amazon.EC2.Common;
using Evmeto.IntegrationPack.Amazon.EC2.Extensions;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
	public class StopInstanceCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("Instance ID");
            // Force defaults to true, so unless it is set false the stop is forced, which EC2
            // performs without giving the instance a chance to flush file system caches or
            // metadata.
            context.WithInput("Force").Optional().WithBooleanBrowser().WithDefault(true);
            context.WithOutput("Instance ID");
            context.WithOutput("Current State");
            context.WithOutput("Previous State");
            context.WithOutput("Instance Count");
        }

        protected override global::Amazon.Runtime.ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new StopInstancesRequest
            {
                InstanceIds = context["Instance ID"].AsStringList(),
                Force = context["Force"].AsBoolean()
            };

            var response = context.StopInstances(request);

            // Select is deferred; the dictionaries are built as PublishRange enumerates them, and
            // their keys match the declared output names.
            var changes = response.StoppingInstances.Select(x => new Dictionary<string, object>
            {
                {"Instance ID", x.InstanceId},
                {"Current State", x.CurrentState.Name},
                {"Previous State", x.PreviousState.Name}
            });

            context.Publish("Instance Count", context.PublishRange(changes));
            return response.ResponseMetadata;
        }
    }
}

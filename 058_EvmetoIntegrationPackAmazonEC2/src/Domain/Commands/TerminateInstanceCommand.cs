/*
 * Terminates one or more EC2 instances and publishes, for each instance in the response, its ID
 * with its current and previous state names, then publishes the value PublishRange returns as the
 * instance count.
 */
using System.Collections.Generic;
using System.Linq;
using Amazon.EC2.Model;
using Evmeto.IntegrationPack.Amazon.EC2.Common;
using Evmeto.IntegrationPack.Amazon.EC2.Extensions;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
	public class TerminateInstanceCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("Instance ID");
            context.WithOutput("Instance ID");
            context.WithOutput("Current State");
            context.WithOutput("Previous State");
            context.WithOutput("Instance Count");
        }

        protected override global::Amazon.Runtime.ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new TerminateInstancesRequest();
            // Instance ID is read as a list, so several IDs given in one input are terminated
            // together in a single TerminateInstances call.
            request.InstanceIds.AddRange(context["Instance ID"].AsStringList());
            
            var response = context.TerminateInstances(request);

            // Select is deferred; the dictionaries are built as PublishRange enumerates them, and
            // their keys match the declared output names.
            var changes = response.TerminatingInstances.Select(x => new Dictionary<string, object>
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

/*
 * Reboots a single instance. The Instance ID input is added as the only entry of the
 * RebootInstancesRequest ID list, and only response metadata is returned.
 */
using Amazon.EC2.Model;
using Amazon.Runtime;
using Evmeto.IntegrationPack.Amazon.EC2.Common;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class RebootInstanceCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("Instance ID");
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new RebootInstancesRequest();
            // The ID is read with AsString, so unlike MonitorInstanceCommand, exactly one ID is
            // sent.
            request.InstanceIds.Add(context["Instance ID"].AsString());
            var response = context.RebootInstances(request);

            return response.ResponseMetadata;
        }
    }
}

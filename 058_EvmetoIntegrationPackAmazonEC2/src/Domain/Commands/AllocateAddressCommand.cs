/*
 * Allocates an Elastic IP address and publishes its public IP, domain and allocation ID as
 * outputs. The optional Domain input defaults to "vpc" and is passed straight into the request.
 * The published domain comes from the response rather than from the input.
 */
using Amazon.EC2.Model;
using Evmeto.IntegrationPack.Amazon.EC2.Common;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class AllocateAddressCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("Domain")
                .Optional()
                .WithDefault("vpc");

            context.WithOutput("Public IP");
            context.WithOutput("Domain");
            context.WithOutput("Allocation ID");
        }

        protected override global::Amazon.Runtime.ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new AllocateAddressRequest
            {
                Domain = context["Domain"].AsString()
            };

            var response = context.AllocateAddress(request);

            context.Publish("Domain", response.Domain);
            context.Publish("Public IP", response.PublicIp);
            context.Publish("Allocation ID", response.AllocationId);

            return response.ResponseMetadata;
        }
    }
}

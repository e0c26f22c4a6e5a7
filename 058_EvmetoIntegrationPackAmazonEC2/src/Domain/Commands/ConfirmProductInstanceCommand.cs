/*
 * Checks a product code against an instance through ConfirmProductInstance. It publishes the
 * returned owner ID as the single output Owner.
 */
using Amazon.EC2.Model;
using Amazon.Runtime;
using Evmeto.IntegrationPack.Amazon.EC2.Common;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    internal class ConfirmProductInstanceCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("Product Code");
            context.WithInput("Instance ID");
            context.WithOutput("Owner").AsString();
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new ConfirmProductInstanceRequest
            {
                InstanceId = context["Instance ID"].AsString(),
                ProductCode = context["Product Code"].AsString()
            };

            var response = context.ConfirmProductInstance(request);
            // OwnerId is published under the Owner output declared in DoDesign. The declared name
            // and the published key must stay identical for the value to appear.
            context.Publish("Owner", response.OwnerId);

            return response.ResponseMetadata;
        }
    }
}

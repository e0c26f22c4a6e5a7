/*
 * Deletes a customer gateway by ID and returns only the response metadata. The class is internal,
 * unlike the public commands beside it, so it can only be reached from within its own assembly.
 */
using Amazon.EC2;
using Evmeto.IntegrationPack.Amazon.EC2.Common;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    internal class DeleteCustomerGatewayCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("Customer Gateway ID");
        }

        protected override global::Amazon.Runtime.ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new global::Amazon.EC2.Model.DeleteCustomerGatewayRequest
                              {
                                  CustomerGatewayId = context["Customer Gateway ID"].AsString()
                              };

            return context.DeleteCustomerGateway(request).ResponseMetadata;
        }
    }
}

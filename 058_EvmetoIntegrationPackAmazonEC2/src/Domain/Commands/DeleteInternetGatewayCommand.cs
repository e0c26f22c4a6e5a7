/*
 * Deletes an internet gateway using the ID given as its single input and returns only the response
 * metadata.
 */
using Amazon.EC2;
using Evmeto.IntegrationPack.Amazon.EC2.Common;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class DeleteInternetGatewayCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("Internet Gateway ID");
        }

        protected override global::Amazon.Runtime.ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new global::Amazon.EC2.Model.DeleteInternetGatewayRequest
            {
                // The input is named with the same string as the create command's "Internet
                // Gateway ID" output.
                InternetGatewayId = context["Internet Gateway ID"].AsString()
            };

            return context.DeleteInternetGateway(request).ResponseMetadata;
        }
    }
}

/*
 * Creates an EC2 internet gateway from an empty request, so no inputs are declared, and publishes
 * its ID, attached VPC IDs and tags as outputs. DoDesign declares three output names and DoExecute
 * publishes under exactly those strings, so renaming one means changing both places.
 */
using System.Linq;
using Amazon.EC2;
using Amazon.Runtime;
using Evmeto.Common.Extensions;
using Evmeto.IntegrationPack.Amazon.EC2.Common;
using Evmeto.IntegrationPack.Amazon.EC2.Extensions;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class CreateInternetGatewayCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithOutput("Internet Gateway ID");
            context.WithOutput("VPC ID");
            context.WithOutput("Tags");
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new global::Amazon.EC2.Model.CreateInternetGatewayRequest();

            var response = context.CreateInternetGateway(request);
            var igw = response.InternetGateway;

            context.Publish("Internet Gateway ID", igw.InternetGatewayId);
            // Each attachment's VPC ID is selected and joined by ToCsv into a single output value.
            context.Publish("VPC ID", igw.Attachments.Select(x => x.VpcId).ToCsv());
            context.Publish("Tags", igw.Tags.GetDisplayValue());

            return response.ResponseMetadata;
        }
    }
}

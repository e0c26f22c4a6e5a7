/*
 * Registers a customer gateway from its type, public IP and BGP ASN. It then publishes the gateway
 * that EC2 returns, field by field, so the outputs show what EC2 recorded rather than echoing the
 * inputs.
 */
using Amazon.EC2;
using Amazon.EC2.Model;
using Amazon.Runtime;
using Evmeto.IntegrationPack.Amazon.EC2.Common;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class CreateCustomerGatewayCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            // The type input offers ipsec.1 as its default.
            context.WithInput("Type").WithDefault("ipsec.1");
            context.WithInput("IP Address");
            // The ASN is optional with a default of 65000, and AsInt32 reads it into BgpAsn.
            context.WithInput("Border Gateway Protocol ASN").Optional().WithDefault(65000);

            context.WithOutput("Customer Gateway ID");
            context.WithOutput("State");
            context.WithOutput("Type");
            context.WithOutput("IP Address");
            context.WithOutput("Border Gateway Protocol ASN");
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            // The IP Address input maps to PublicIp on the request. The published IP Address comes
            // from the response's IpAddress.
            var request = new CreateCustomerGatewayRequest
            {
                Type = context["Type"].AsString(),
                PublicIp = context["IP Address"].AsString(),
                BgpAsn = context["Border Gateway Protocol ASN"].AsInt32()
            };

            var response = context.CreateCustomerGateway(request);
            // CustomerGateway is used without a null check, so every publish below depends on the
            // response carrying it.
            CustomerGateway customerGateway = response.CustomerGateway;

            context.Publish("Customer Gateway ID", customerGateway.CustomerGatewayId);
            context.Publish("State", customerGateway.State);
            context.Publish("Type", customerGateway.Type);
            context.Publish("IP Address", customerGateway.IpAddress);
            context.Publish("Border Gateway Protocol ASN", customerGateway.BgpAsn);

            return response.ResponseMetadata;
        }
    }
}

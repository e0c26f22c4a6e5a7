/*
 * Creates a VPN connection between a customer gateway and a VPN gateway and publishes its ID,
 * state, type, customer gateway ID and customer gateway configuration. The request type is always
 * "ipsec.1", and the only option exposed is whether the connection uses static routes only.
 */
using Amazon.EC2.Model;
using Evmeto.IntegrationPack.Amazon.EC2.Common;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class CreateVpnConnectionCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("Customer Gateway ID");
            context.WithInput("VPN Gateway ID");
            // Static Routes Only defaults to false, which selects dynamic routing. With true,
            // routes come from static entries such as those added by the VPN connection route
            // command.
            context.WithInput("Static Routes Only").Optional().WithDefault(false).WithBooleanBrowser();

            context.WithOutput("VPN Connection ID");
            context.WithOutput("State");
            context.WithOutput("Customer Gateway Configuration");
            context.WithOutput("Type");
            context.WithOutput("Customer Gateway ID");
        }

        protected override global::Amazon.Runtime.ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new global::Amazon.EC2.Model.CreateVpnConnectionRequest
                              {
                                  CustomerGatewayId = context["Customer Gateway ID"].AsString(),
                                  VpnGatewayId = context["VPN Gateway ID"].AsString(),
                                  Options = new VpnConnectionOptionsSpecification
                                                {
                                                    StaticRoutesOnly = context["Static Routes Only"].AsBoolean()
                                                },
                                  Type = "ipsec.1"
                              };

            var response = context.CreateVpnConnection(request);
            var connection = response.VpnConnection;

            context.Publish("VPN Connection ID", connection.VpnConnectionId);
            context.Publish("State", connection.State);
            // The customer gateway configuration is published exactly as the response returns it,
            // for setting up the device on the customer side.
            context.Publish("Customer Gateway Configuration", connection.CustomerGatewayConfiguration);
            context.Publish("Type", connection.Type);
            context.Publish("Customer Gateway ID", connection.CustomerGatewayId);

            return response.ResponseMetadata;
        }
    }
}

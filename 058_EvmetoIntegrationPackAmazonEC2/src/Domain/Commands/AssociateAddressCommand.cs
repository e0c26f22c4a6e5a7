/*
 * Associates an Elastic IP address, chosen by allocation ID, with an instance or a network
 * interface. Only the allocation ID is required. The target and address inputs are optional and go
 * unchanged into one AssociateAddressRequest. After the call, every published value except the
 * association ID is copied from the request, so those outputs repeat what was sent.
 */
using Amazon.EC2.Model;
using Evmeto.IntegrationPack.Amazon.EC2.Common;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class AssociateAddressCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("Allocation ID");
            context.WithInput("Instance ID").Optional();
            context.WithInput("Network Interface ID").Optional();
            context.WithInput("Public IP").Optional();
            context.WithInput("Private IP").Optional();

            // Reassociation defaults to false. An address that is already associated elsewhere is
            // then not moved unless the user turns this on.
            context.WithInput("Allow Reassociation")
                .Optional()
                .WithDefault(false)
                .WithBooleanBrowser();

            context.WithOutput("Association ID");
            context.WithOutput("Instance ID");
            context.WithOutput("Network Interface ID");
            context.WithOutput("Allocation ID");
            context.WithOutput("Private IP");
        }

        protected override global::Amazon.Runtime.ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new AssociateAddressRequest
            {
                AllocationId = context["Allocation ID"].AsString(),
                AllowReassociation = context["Allow Reassociation"].AsBoolean(),
                InstanceId = context["Instance ID"].AsString(),
                NetworkInterfaceId = context["Network Interface ID"].AsString(),
                PrivateIpAddress = context["Private IP"].AsString(),
                PublicIp = context["Public IP"].AsString()
            };

            // The association ID is the only value taken from this response.
            var response = context.AssociateAddress(request);

            context.Publish("Instance ID", request.InstanceId);
            context.Publish("Public IP", request.PublicIp);
            context.Publish("Association ID", response.AssociationId);
            context.Publish("Allocation ID", request.AllocationId);
            context.Publish("Network Interface ID", request.NetworkInterfaceId);
            context.Publish("Private IP", request.PrivateIpAddress);
            
            return response.ResponseMetadata;
        }
    }
}

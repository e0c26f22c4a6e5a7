/*
 * Deletes a DHCP options set using the ID given as its single input, publishing no outputs and
 * returning the response metadata; the other delete commands here follow the same one-input,
 * no-output pattern.
 */
using Amazon.EC2;
using Evmeto.IntegrationPack.Amazon.EC2.Common;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class DeleteDhcpOptionsCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("DHCP Options ID");
        }

        protected override global::Amazon.Runtime.ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new global::Amazon.EC2.Model.DeleteDhcpOptionsRequest
            {
                DhcpOptionsId = context["DHCP Options ID"].AsString()
            };

            return context.DeleteDhcpOptions(request).ResponseMetadata;
        }
    }
}

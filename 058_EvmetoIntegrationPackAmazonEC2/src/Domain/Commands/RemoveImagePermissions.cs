/*
 * Removes the listed accounts from an AMI's permissions through ModifyImageAttribute with the
 * remove operation. No outputs are published.
 */
using Amazon.EC2;
using Amazon.EC2.Model;
using Amazon.Runtime;
using Evmeto.IntegrationPack.Amazon.EC2.Common;
using Evmeto.IntegrationPack.Amazon.EC2.Extensions;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class RemoveImagePermissions : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("AMI ID");
            context.WithInput("AWS Account Number");
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            // Unlike the snapshot command, no Attribute name is set; only the image ID, the
            // operation and the account list go in.
            var request = new ModifyImageAttributeRequest
            {
                ImageId = context["AMI ID"].AsString(),
                OperationType = "remove",
                UserIds = context["AWS Account Number"].AsStringList()
            };
            var response = context.ModifyImageAttribute(request);

            return response.ResponseMetadata;
        }
    }
}

/*
 * Adds AWS accounts to an AMI's permissions by sending a ModifyImageAttributeRequest with an "add"
 * operation and the accounts as user IDs. The input names declared in DoDesign are the keys
 * DoExecute reads, so renaming one means renaming the other.
 */
using Amazon.EC2;
using Amazon.EC2.Model;
using Evmeto.IntegrationPack.Amazon.EC2.Common;
using Evmeto.IntegrationPack.Amazon.EC2.Extensions;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class AddImagePermissions : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("AMI ID");
            context.WithInput("AWS Account Number");
        }

        protected override global::Amazon.Runtime.ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new ModifyImageAttributeRequest
            {
                ImageId = context["AMI ID"].AsString(),
                OperationType = new OperationType("add"),
                UserIds = context["AWS Account Number"].AsStringList()
            };

            return context.ModifyImageAttribute(request).ResponseMetadata;
        }
    }
}

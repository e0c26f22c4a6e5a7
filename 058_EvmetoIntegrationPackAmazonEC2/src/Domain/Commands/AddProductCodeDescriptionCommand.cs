/*
 * Attaches product codes to an AMI. It sends a ModifyImageAttributeRequest that sets only the
 * image ID and the codes read from the "Product Code" input as a list, and it returns the response
 * metadata from that call.
 */
using Amazon.EC2.Model;
using Evmeto.IntegrationPack.Amazon.EC2.Common;
using Evmeto.IntegrationPack.Amazon.EC2.Extensions;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class AddProductCodeDescriptionCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("AMI ID");
            context.WithInput("Product Code");
        }

        protected override global::Amazon.Runtime.ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new ModifyImageAttributeRequest
            {
                ImageId = context["AMI ID"].AsString(),
                ProductCodes = context["Product Code"].AsStringList()
            };

            return context.ModifyImageAttribute(request).ResponseMetadata;
        }
    }
}

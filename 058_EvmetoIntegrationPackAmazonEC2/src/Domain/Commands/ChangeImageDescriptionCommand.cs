/*
 * Sets an AMI's description through ModifyImageAttribute, using the image ID and the new text as
 * inputs. No outputs are published.
 */
using Amazon.EC2.Model;
using Amazon.Runtime;
using Evmeto.IntegrationPack.Amazon.EC2.Common;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class ChangeImageDescriptionCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("AMI ID");
            context.WithInput("Description");
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            // Only Description is set on the request, so this call changes only that attribute of
            // the image.
            var request = new ModifyImageAttributeRequest
            {
                ImageId = context["AMI ID"].AsString(),
                Description = context["Description"].AsString()
            };

            var response = context.ModifyImageAttribute(request);
            return response.ResponseMetadata;
        }
    }
}

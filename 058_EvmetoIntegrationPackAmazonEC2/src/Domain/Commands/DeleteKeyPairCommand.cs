/*
 * Deletes a key pair by name rather than by ID, using the single "Key Pair Name" input, and
 * returns only the response metadata with no outputs.
 */
using Amazon.EC2;
using Evmeto.IntegrationPack.Amazon.EC2.Common;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class DeleteKeyPairCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("Key Pair Name");
        }

        protected override global::Amazon.Runtime.ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new global::Amazon.EC2.Model.DeleteKeyPairRequest
            {
                KeyName = context["Key Pair Name"].AsString()
            };

            return context.DeleteKeyPair(request).ResponseMetadata;
        }
    }
}

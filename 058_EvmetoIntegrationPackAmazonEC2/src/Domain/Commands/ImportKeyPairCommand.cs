/*
 * Uploads an existing public key under a chosen key pair name through ImportKeyPair, then
 * publishes the name and fingerprint that come back.
 */
using Amazon.EC2.Model;
using Amazon.Runtime;
using Evmeto.Common.Integration.Extensions;
using Evmeto.IntegrationPack.Amazon.EC2.Common;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class ImportKeyPairCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("Key Pair Name");
            context.WithInput("Public Key Material");

            context.WithOutput("Key Pair Name");
            context.WithOutput("Key Fingerprint");
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            // The public key text is passed through AsBase64String from the common integration
            // extensions before it is set on the request.
            var request = new ImportKeyPairRequest
            {
                KeyName = context["Key Pair Name"].AsString(),
                PublicKeyMaterial = context["Public Key Material"].AsBase64String()
            };
            var response = context.ImportKeyPair(request);

            // Both outputs are taken from the response rather than echoed from the inputs.
            context.Publish("Key Fingerprint", response.KeyFingerprint);
            context.Publish("Key Pair Name", response.KeyName);

            return response.ResponseMetadata;
        }
    }
}

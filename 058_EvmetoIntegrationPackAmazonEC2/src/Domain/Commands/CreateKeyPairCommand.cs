/*
 * Creates a named EC2 key pair and publishes the name, fingerprint and key material from the
 * create response. "Key Pair Name" is both the input and an output, and the published name comes
 * from the response rather than the input.
 */
using Amazon.EC2;
using Amazon.Runtime;
using Evmeto.IntegrationPack.Amazon.EC2.Common;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class CreateKeyPairCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("Key Pair Name");
            context.WithOutput("Key Pair Name");
            context.WithOutput("Key Fingerprint");
            context.WithOutput("Key Material");
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new global::Amazon.EC2.Model.CreateKeyPairRequest
                              {
                                  KeyName = context["Key Pair Name"].AsString()
                              };

            var response = context.CreateKeyPair(request);
            var keyPair = response.KeyPair;

            context.Publish("Key Pair Name", keyPair.KeyName);
            context.Publish("Key Fingerprint", keyPair.KeyFingerprint);
            // The key material is read only from this create response, and no other command in
            // this set publishes it.
            context.Publish("Key Material", keyPair.KeyMaterial);

            return response.ResponseMetadata;
        }
    }
}

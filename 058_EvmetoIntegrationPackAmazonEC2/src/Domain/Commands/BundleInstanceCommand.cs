/*
 * Starts an instance bundle task whose storage is an S3 bucket. The design step declares the
 * instance and S3 inputs plus outputs that describe the resulting task. Execution builds the
 * request, calls BundleInstance and hands the returned task to the inherited Publish helper.
 */
using Amazon.EC2.Model;
using Amazon.Runtime;
using Evmeto.IntegrationPack.Amazon.EC2.Common;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class BundleInstanceCommand : BundleCommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("Instance ID");

            context.WithInput("S3 Bucket");
            context.WithInput("S3 Prefix");
            context.WithInput("S3 AWS Access Key ID");
            context.WithInput("S3 Upload Policy");
            context.WithInput("S3 Upload Policy Signature");

            // These output names must match the keys used by the base class Publish overloads, or
            // the published values will not line up with declared outputs.
            context.WithOutput("Instance ID");
            context.WithOutput("Bundle ID");
            context.WithOutput("State");
            context.WithOutput("Started").AsDateTime();
            context.WithOutput("Updated").AsDateTime();
            context.WithOutput("Progress").AsNumber();
            context.WithOutput("S3 Bucket");
            context.WithOutput("S3 Prefix");
            context.WithOutput("S3 AWS Access Key ID");
            context.WithOutput("S3 Upload Policy");
            context.WithOutput("S3 Upload Policy Signature");
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            // The upload policy input is expected as Base64 text. Convert.FromBase64String throws
            // a FormatException on invalid text before any request is sent, and the decoded bytes
            // are wrapped in a MemoryStream.
            var request = new BundleInstanceRequest
            {
                InstanceId = context["Instance ID"].AsString(),
                Storage = new Storage
                {
                    S3 = new S3Storage
                    {
                        AWSAccessKeyId = context["S3 AWS Access Key ID"].AsString(),
                        Bucket = context["S3 Bucket"].AsString(),
                        Prefix = context["S3 Prefix"].AsString(),
                        UploadPolicy = new System.IO.MemoryStream(System.Convert.FromBase64String(context["S3 Upload Policy"].AsString())),
                        UploadPolicySignature = context["S3 Upload Policy Signature"].AsString()
                    }
                }
            };

            var response = context.BundleInstance(request);
            // This resolves to the single-task overload, which ignores a null task and publishes
            // storage fields only when Storage and S3 are present.
            Publish(context, response.BundleTask);
            return response.ResponseMetadata;
        }
    }
}

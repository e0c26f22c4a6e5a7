/*
 * Cancels a bundle task by its ID and publishes the task state that EC2 returns. It declares the
 * same output set as BundleInstanceCommand.
 */
using Amazon.EC2.Model;
using Amazon.Runtime;
using Evmeto.IntegrationPack.Amazon.EC2.Common;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class CancelBundleTaskCommand : BundleCommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("Bundle ID");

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
            var request = new CancelBundleTaskRequest
            {
                BundleId = context["Bundle ID"].AsString()
            };

            var response = context.CancelBundleTask(request);
            // Reuses the base class's single-task Publish, so the cancelled task's instance, IDs,
            // state, times and any S3 storage fields become outputs. A null task publishes
            // nothing.
            Publish(context, response.BundleTask);
            return response.ResponseMetadata;
        }
    }
}

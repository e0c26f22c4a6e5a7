/*
 * Defines an activity that removes one attachment from a work item. Design declares collection,
 * work item id and attachment id as both inputs and outputs, with a collection browser on the
 * collection input. Validation checks all three inputs. Execution passes them as strings through
 * the context's fluent chain, which deletes the attachment and publishes the result.
 */
using Evmeto.IntegrationPack.Azure.DevOps.Common;

namespace Evmeto.IntegrationPack.Azure.DevOps.Domain.Commands
{
    public class DeleteAttachmentCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithOutput(Constants.Outputs.Collection);
            context.WithOutput(Constants.Outputs.WorkItemId);
            context.WithOutput(Constants.Outputs.AttachmentId);

            context.WithInput(Constants.Inputs.Collection)
                   .WithCollectionBrowser();

            context.WithInput(Constants.Inputs.WorkItemId);
            context.WithInput(Constants.Inputs.AttachmentId);
        }

        protected override void DoExecute(IExecuteContext context)
        {
            string collection = context[Constants.Inputs.Collection].AsString();
            string workItemId = context[Constants.Inputs.WorkItemId].AsString();
            string attachmentId = context[Constants.Inputs.AttachmentId].AsString();

            context.WithCollection(collection)
                   .WithWorkItemId(workItemId)
                   .WithAttachmentId(attachmentId)
                   .DeleteAttachmentAndPublish();
        }

        protected override void DoValidate(IExecuteContext context)
        {
            ValidateProperty(context, Constants.Inputs.Collection);
            ValidateProperty(context, Constants.Inputs.WorkItemId);
            ValidateProperty(context, Constants.Inputs.AttachmentId);
        }
    }
}

/*
 * Defines an activity that attaches a local file to a work item. At design time it declares
 * collection, work item id and attachment id outputs, and collection, work item id, file path and
 * comment inputs; the collection and file path inputs get browsers. Validation checks all four
 * inputs. Execution reads them and hands them to the context's fluent chain, which adds the
 * attachment and publishes the result.
 */
using Evmeto.IntegrationPack.Azure.DevOps.Common;

namespace Evmeto.IntegrationPack.Azure.DevOps.Domain.Commands
{
    public class AddAttachmentCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithOutput(Constants.Outputs.Collection);
            context.WithOutput(Constants.Outputs.WorkItemId);
            context.WithOutput(Constants.Outputs.AttachmentId);

            context.WithInput(Constants.Inputs.Collection)
                   .WithCollectionBrowser();
            context.WithInput(Constants.Inputs.WorkItemId);
            context.WithInput(Constants.Inputs.FilePath)
                   .WithFileBrowser();
            context.WithInput(Constants.Inputs.Comment);
        }

        protected override void DoExecute(IExecuteContext context)
        {
            string collection = context[Constants.Inputs.Collection].AsString();
            string workItemId = context[Constants.Inputs.WorkItemId].AsString();
            // The value read here comes from the file path input and is passed to WithFilePath,
            // even though the local variable is named attachmentId.
            string attachmentId = context[Constants.Inputs.FilePath].AsString();
            string comment = context[Constants.Inputs.Comment].AsString();

            context.WithCollection(collection)
                   .WithWorkItemId(workItemId)
                   .WithFilePath(attachmentId)
                   .WithComment(comment)
                   .AddAttachmentAndPublish();
        }

        protected override void DoValidate(IExecuteContext context)
        {
            ValidateProperty(context, Constants.Inputs.Collection);
            ValidateProperty(context, Constants.Inputs.WorkItemId);
            ValidateProperty(context, Constants.Inputs.FilePath);
            ValidateProperty(context, Constants.Inputs.Comment);
        }
    }
}

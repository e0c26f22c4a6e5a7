/*
 * Defines an activity that saves one work item attachment to a folder. Design declares collection,
 * work item id, attachment id and file path outputs. Its inputs are the collection with a
 * collection browser, work item id, attachment id, a folder with a folder browser, and a list for
 * what to do when the file already exists. Validation checks all five inputs. Execution passes
 * them through the context chain, which saves the attachment and publishes the result.
 */
using System.Collections.Generic;
using Evmeto.IntegrationPack.Azure.DevOps.Common;

namespace Evmeto.IntegrationPack.Azure.DevOps.Domain.Commands
{
    public class SaveAttachmentCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithOutput(Constants.Outputs.Collection);
            context.WithOutput(Constants.Outputs.WorkItemId);
            context.WithOutput(Constants.Outputs.AttachmentId);
            context.WithOutput(Constants.Outputs.FilePath);

            context.WithInput(Constants.Inputs.Collection)
                   .WithCollectionBrowser();
            context.WithInput(Constants.Inputs.WorkItemId);
            context.WithInput(Constants.Inputs.AttachmentId);
            context.WithInput(Constants.Inputs.FolderPath)
                   .WithFolderBrowser();
            // The existing-file choice is limited to three constants: Rename, Overwrite and
            // Ignore. The chosen string is passed unchanged to WithIfAttachmentExists.
            context.WithInput(Constants.Inputs.IfAttachmentExists)
                   .WithListBrowser(new List<string> { Constants.IfAttachmentExists.Rename, Constants.IfAttachmentExists.Overwrite, Constants.IfAttachmentExists.Ignore });
        }

        protected override void DoExecute(IExecuteContext context)
        {
            string collection = context[Constants.Inputs.Collection].AsString();
            string workItemId = context[Constants.Inputs.WorkItemId].AsString();
            string attachmentId = context[Constants.Inputs.AttachmentId].AsString();
            string folderPath = context[Constants.Inputs.FolderPath].AsString();
            string ifAttachmentExists = context[Constants.Inputs.IfAttachmentExists].AsString();

            context.WithCollection(collection)
                   .WithWorkItemId(workItemId)
                   .WithFolderPath(folderPath)
                   .WithAttachmentId(attachmentId)
                   .WithFolderPath(folderPath)
                   .WithIfAttachmentExists(ifAttachmentExists)
                   .SaveAttachmentAndPublish();
        }

        protected override void DoValidate(IExecuteContext context)
        {
            ValidateProperty(context, Constants.Inputs.Collection);
            ValidateProperty(context, Constants.Inputs.WorkItemId);
            ValidateProperty(context, Constants.Inputs.AttachmentId);
            ValidateProperty(context, Constants.Inputs.FolderPath);
            ValidateProperty(context, Constants.Inputs.IfAttachmentExists);
        }
    }
}

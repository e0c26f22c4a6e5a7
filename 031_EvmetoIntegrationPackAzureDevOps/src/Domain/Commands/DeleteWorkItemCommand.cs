/*
 * Defines an activity that deletes a work item. Design declares collection and work item id as
 * both inputs and outputs, with a collection browser on the collection input. Validation checks
 * both inputs. Execution hands the two strings to the context chain, which deletes the work item
 * and publishes the result.
 */
using Evmeto.IntegrationPack.Azure.DevOps.Common;

namespace Evmeto.IntegrationPack.Azure.DevOps.Domain.Commands
{
    public class DeleteWorkItemCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithOutput(Constants.Outputs.Collection);
            context.WithOutput(Constants.Outputs.WorkItemId);

            context.WithInput(Constants.Inputs.Collection)
                   .WithCollectionBrowser();

            context.WithInput(Constants.Inputs.WorkItemId);
        }

        protected override void DoExecute(IExecuteContext context)
        {
            string collection = context[Constants.Inputs.Collection].AsString();
            string workItemId = context[Constants.Inputs.WorkItemId].AsString();

            context.WithCollection(collection)
                   .WithWorkItemId(workItemId)
                   .DeleteWorkItemAndPublish();
        }

        protected override void DoValidate(IExecuteContext context)
        {
            ValidateProperty(context, Constants.Inputs.Collection);
            ValidateProperty(context, Constants.Inputs.WorkItemId);
        }
    }
}

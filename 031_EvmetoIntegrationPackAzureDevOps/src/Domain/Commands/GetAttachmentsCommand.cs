/*
 * Defines an activity that lists the attachments of one work item. It declares collection and work
 * item id outputs, a numeric Count output, and collection and work item id inputs. Validation
 * checks both inputs, and execution passes them to the chain that gets the attachments and
 * publishes them.
 */
using System;
using Evmeto.IntegrationPack.Azure.DevOps.Common;

namespace Evmeto.IntegrationPack.Azure.DevOps.Domain.Commands
{
    public class GetAttachmentsCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithOutput(Constants.Outputs.Collection);
            context.WithOutput(Constants.Outputs.WorkItemId);
            context.WithOutput(Constants.CommonOutputs.Count)
                   .AsNumber();

            context.WithInput(Constants.Inputs.Collection)
                   .WithCollectionBrowser();

            context.WithInput(Constants.Inputs.WorkItemId);

            // Declares WorkItemAttachment as the correlated data type, so that class's attributed
            // outputs and filters become part of this activity's design.
            context.WithCorrelatedData(typeof (WorkItemAttachment));
        }

        protected override void DoExecute(IExecuteContext context)
        {
            string collection = context[Constants.Inputs.Collection].AsString();
            string workItemId = context[Constants.Inputs.WorkItemId].AsString();

            context.WithCollection(collection)
                   .WithWorkItemId(workItemId)
                   .GetAttachmentsAndPublish();
        }

        protected override void DoValidate(IExecuteContext context)
        {
            ValidateProperty(context, Constants.Inputs.Collection);
            ValidateProperty(context, Constants.Inputs.WorkItemId);
        }
    }
}

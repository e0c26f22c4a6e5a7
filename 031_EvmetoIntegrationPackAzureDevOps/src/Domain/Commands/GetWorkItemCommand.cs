/*
 * Defines an activity that queries work items in a collection. Design declares Count and
 * collection outputs and a collection input that triggers a redesign. Once a collection is known,
 * it adds one output and, where the field allows queries, one filter for each field in that
 * collection.
 */
using System;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Evmeto.IntegrationPack.Azure.DevOps.Extensions;
using Evmeto.IntegrationPack.Azure.DevOps.Common;

namespace Evmeto.IntegrationPack.Azure.DevOps.Domain.Commands
{
    public class GetWorkItemCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithOutput(Constants.CommonOutputs.Count)
                   .AsNumber();

            context.WithOutput(Constants.Outputs.Collection);

            context.WithInput(Constants.Inputs.Collection)
                   .WithCollectionBrowser()
                   .WithRedesign();

            // With no collection there is no field list to fetch, so the per-field outputs and
            // filters are left out until the redesign supplies one.
            string collection = context[Constants.Inputs.Collection].AsString();
            if (collection.IsNullOrEmpty())
                return;

            context.WithCollection(collection)
                   .WithFiltersForGet();
        }

        protected override void DoExecute(IExecuteContext context)
        {
            string collection = context[Constants.Inputs.Collection].AsString();

            context.WithCollection(collection)
                   .GetWorkItemAndPublish();
        }

        protected override void DoValidate(IExecuteContext context)
        {
            ValidateProperty(context, Constants.Inputs.Collection);
        }
    }
}

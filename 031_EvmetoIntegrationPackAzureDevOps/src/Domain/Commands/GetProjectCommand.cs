/*
 * Defines an activity that lists the team projects in a collection. It publishes a numeric Count
 * and the collection. The collection input requests a redesign, so design runs again once a
 * collection is chosen. Execution passes the collection to the chain that gets the projects and
 * publishes them.
 */
using System;
using Evmeto.IntegrationPack.Azure.DevOps.Common;
using Evmeto.IntegrationPack.Azure.DevOps.Extensions;
using Microsoft.TeamFoundation.WorkItemTracking.Client;

namespace Evmeto.IntegrationPack.Azure.DevOps.Domain.Commands
{
    public class GetProjectCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithOutput(Constants.CommonOutputs.Count)
                   .WithDescription("Number of projects found")
                   .AsNumber();

            context.WithOutput(Constants.Outputs.Collection)
                .WithDescription("The Team Project Collection");

            context.WithInput(Constants.Inputs.Collection)
                   .WithCollectionBrowser()
                   .WithRedesign();

            // Until a collection is chosen, design stops here and TfsProject is not declared as
            // correlated data; a later redesign with a value adds it.
            if (context[Constants.Inputs.Collection].AsString().IsNullOrEmpty())
                return;

            context.WithCorrelatedData(typeof (TfsProject));
        }

        protected override void DoExecute(IExecuteContext context)
        {
            string collection = context[Constants.Inputs.Collection].AsString();

            context.WithCollection(collection)
                   .GetProjectAndPublish();
        }

        protected override void DoValidate(IExecuteContext context)
        {
            ValidateProperty(context, Constants.Inputs.Collection);
        }
    }
}

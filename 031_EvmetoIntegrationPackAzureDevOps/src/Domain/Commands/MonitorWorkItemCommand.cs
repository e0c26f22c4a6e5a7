/*
 * Defines a polling activity that watches a collection for new work items, updated ones, or both.
 * Design declares a monitor type list, a polling interval, Count and collection outputs, and a
 * collection input that triggers a redesign. Once a collection is known, it adds the same
 * per-field outputs and filters as the get activity. Execution reads the collection and monitor
 * type as strings and the interval as an integer. It then starts the monitoring chain with them.
 */
using System.Collections.Generic;
using Evmeto.IntegrationPack.Azure.DevOps.Common;
using Evmeto.IntegrationPack.Azure.DevOps.Extensions;

namespace Evmeto.IntegrationPack.Azure.DevOps.Domain.Commands
{
    public class MonitorWorkItemCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithOutput(Constants.CommonOutputs.Count)
                   .AsNumber();

            // The monitor type is one of three fixed strings and defaults to New; the chain
            // receives the chosen string as it is.
            context.WithInput(Constants.MonitorWorkItem.Inputs.MonitorType)
                   .WithListBrowser(new List<string>
                   {
                       "New",
                       "Updated", 
                       "New and Updated"
                   })
                   .WithDefaultValue("New");

            // The polling interval defaults to 60. DoExecute reads it with AsInt32 and passes it
            // straight to MonitorWorkItemAndPublish.
            context.WithInput(Constants.CommonInputs.PollingInterval)
                   .WithDefaultValue(60);

            context.WithOutput(Constants.Outputs.Collection);

            context.WithInput(Constants.Inputs.Collection)
                   .WithCollectionBrowser()
                   .WithRedesign();

            string collection = context[Constants.Inputs.Collection].AsString();
            if (collection.IsNullOrEmpty())
                return;

            // This step is skipped while no collection is set, so until then the designer shows
            // only the monitor type, polling interval, collection, Count and collection output.
            context.WithCollection(collection)
                   .WithFiltersForGet();
        }

        protected override void DoExecute(IExecuteContext context)
        {
            string collection = context[Constants.Inputs.Collection].AsString();
            string monitorType = context[Constants.MonitorWorkItem.Inputs.MonitorType].AsString();
            var pollingInterval = context[Constants.CommonInputs.PollingInterval].AsInt32();

            context.WithCollection(collection)
                   .WithMonitorType(monitorType)
                   .MonitorWorkItemAndPublish(pollingInterval);
        }

        protected override void DoValidate(IExecuteContext context)
        {
            ValidateProperty(context, Constants.Inputs.Collection);
            ValidateProperty(context, Constants.MonitorWorkItem.Inputs.MonitorType);
            ValidateProperty(context, Constants.CommonInputs.PollingInterval);
        }
    }
}

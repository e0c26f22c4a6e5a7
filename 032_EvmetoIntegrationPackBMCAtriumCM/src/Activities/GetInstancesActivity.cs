/*
 * Defines the Get Instances activity, which retrieves instances of the chosen namespace and class
 * using optional paging and sorting inputs and publishes the count returned by the execute
 * context. Unlike Advanced Search, it has no search criteria input, adds class filters in the
 * designer, and does not set ShowFilters to false on its Activity attribute.
 */
using Evmeto.IntegrationPack.BMC.AtriumCMDB.Data;

namespace Evmeto.IntegrationPack.BMC.AtriumCMDB.Activities
{
    using Microsoft.SystemCenter.Orchestrator.Integration;
    using Evmeto.IntegrationPack.BMC.AtriumCMDB.Domain;

    [Activity(Names.GetInstances)]
    public class GetInstancesActivity : AtriumActivityBase, IGetInstancesActivity
    {
        [ActivityOutput(Names.FirstRetrieve, "The index of the first instance to retrieve.")]
        public uint FirstRetrieve
        {
            get { return GetInput(Names.FirstRetrieve).AsUInt32(); }
        }

        [ActivityOutput(Names.MaxRetrieve, "The maximum number of instances to retrieve.")]
        public uint MaxRetrieve
        {
            get { return GetInput(Names.MaxRetrieve).AsUInt32(); }
        }

        [ActivityOutput(Names.SortBy, "The attribute used to sort the results.")]
        public string SortBy
        {
            get { return GetInput(Names.SortBy).AsString(); }
        }

        [ActivityOutput(Names.AscendingOrder, "Results returned in ascending order.")]
        public bool AscendingOrder
        {
            get { return GetInput(Names.AscendingOrder).AsBoolean(); }
        }

        [ActivityOutput(Names.InstanceCount, "The number of instances that were retrieved.")]
        public int InstanceCount
        {
            get; private set;
        }

        protected override void Design(IDesignContext context)
        {
            context.WithInput(Names.FirstRetrieve).WithOptional();
            context.WithInput(Names.MaxRetrieve).WithOptional();
            context.WithInput(Names.SortBy)
                .WithNamespace(Namespace)
                .WithClassName(ClassName)
                .WithAttributeBrowser()
                .WithOptional();
            context.WithInput(Names.AscendingOrder).WithDefaultValue(true).WithBooleanBrowser().WithOptional();

            // Adds the class-level filters and outputs for the same namespace and class that scope
            // the sort browser.
            context
                .WithNamespace(Namespace)
                .WithClass(ClassName)
                .WithClassFilters()
                .WithClassOutputs();
        }

        protected override void Execute(IExecuteContext context)
        {
            // Resolves to the IGetInstancesActivity overload; the count it returns becomes the
            // published Instance Count.
            InstanceCount = context.Execute(this);
        }
    }
}

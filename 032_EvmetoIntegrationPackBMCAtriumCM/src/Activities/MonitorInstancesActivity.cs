/*
 * Defines the Monitor Instances activity, marked with ActivityMonitor. It takes a monitor interval
 * in seconds and switches for new and updated instances, adds class filters and outputs, and
 * passes itself to the execute context.
 */
using Evmeto.IntegrationPack.BMC.AtriumCMDB.Data;

namespace Evmeto.IntegrationPack.BMC.AtriumCMDB.Activities
{
    using Microsoft.SystemCenter.Orchestrator.Integration;
    using Evmeto.IntegrationPack.BMC.AtriumCMDB.Domain;

    [Activity(Names.MonitorInstances)]
    [ActivityMonitor]
    public class MonitorInstancesActivity : AtriumActivityBase, IMonitorInstancesActivity
    {
        [ActivityOutput(Names.MonitorInterval)]
        public int MonitorInterval
        {
            get { return GetInput(Names.MonitorInterval).AsInt32(); }
        }

        [ActivityOutput(Names.MonitorNew)]
        public bool MonitorNewInstances
        {
            get { return GetInput(Names.MonitorNew).AsBoolean(); }
        }

        [ActivityOutput(Names.MonitorUpdated)]
        public bool MonitorUpdatedInstances
        {
            get { return GetInput(Names.MonitorUpdated).AsBoolean(); }
        }

        [ActivityOutput(Names.InstanceCount, "The number of instances that were retrieved.")]
        public int InstanceCount
        {
            get;
            private set;
        }

        protected override void Design(IDesignContext context)
        {
            // Unlike the other defaults here, the interval default comes from the Defaults class
            // rather than a literal; both monitor switches default to true.
            context.WithInput(Names.MonitorInterval).WithDefaultValue(Defaults.MonitorInterval);
            context.WithInput(Names.MonitorNew).WithDefaultValue(true).WithBooleanBrowser();
            context.WithInput(Names.MonitorUpdated).WithDefaultValue(true).WithBooleanBrowser();
            context
                .WithNamespace(Namespace)
                .WithClass(ClassName)
                .WithClassFilters()
                .WithClassOutputs();
        }

        /// <summary>
        /// Left empty, so only the base checks apply: license, namespace, class and dataset. The
        /// interval and the switches are not checked.
        /// </summary>
        protected override void Verify(IVerifyContext context)
        {
        }

        /// <summary>
        /// The count returned by the context is published through InstanceCount.
        /// </summary>
        protected override void Execute(IExecuteContext context)
        {
            InstanceCount = context.Execute(this);
        }
    }
}

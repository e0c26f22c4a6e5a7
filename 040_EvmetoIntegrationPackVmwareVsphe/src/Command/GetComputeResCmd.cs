/*
 * Defines the activity that reads vSphere compute resources. When "Compute Resource (MOR)" is
 * absent, it asks VsphereObjectDomain for all compute resources matching the filters built by
 * ComputeResourceFilterBuilder. When the MOR is present, it fetches that one resource. Both modes
 * publish ComputeResourceAd items through ComputeResourcePublisher.
 */
using Evmeto.IntegrationPack.Vmware.Vsphere.Activities.ActivityData;
using Evmeto.IntegrationPack.Vmware.Vsphere.Context;
using Evmeto.IntegrationPack.Vmware.Vsphere.Publisher;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Command
{
    /// <summary>
    /// When run without parameters this activity will retrieve all vSphere Compute Resources.
    /// When run with a Compute Resource (MOR) it will retrieve the attributes of that specific object.
    /// </summary>
    public class GetComputeResCmd : ActivityCmdBase
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("Compute Resource (MOR)")
                .AsString()
                .NotRequired();

            ctx.DesignOutput("Count")
                .AsNumber();

            ctx.DesignCorrelatedOutputs(typeof(ComputeResourceAd));
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            // Whether the input is present is the only switch between the list path and the
            // single-object path.
            if (!ctx.ContainsInput("Compute Resource (MOR)"))
            {
                return GetComputeResources(ctx);
            }

            return GetComputeResource(ctx);
        }

        private static IPublisher GetComputeResources(IExecuteContext ctx)
        {
            var filterBuilder = new ComputeResourceFilterBuilder(ctx.ActivityFilters);
            // The same ActivityFilters collection feeds both the builder and the publisher. The
            // builder leaves out filters that IsListFilter flags.
            var publisher = new ComputeResourcePublisher(ctx.ActivityFilters);

            ctx.VsphereObjectDomain.GetComputeResources(filterBuilder.Build(), publisher);

            return publisher;
        }

        private static IPublisher GetComputeResource(IExecuteContext ctx)
        {
            var mor = ctx["Compute Resource (MOR)"].AsString();

            var computeResource = ctx.VsphereObjectDomain.GetComputeResource(mor);
            // A null filter collection means the single fetched resource is published without
            // filtering.
            var publisher = new ComputeResourcePublisher(null);
            publisher.AddItem(computeResource);

            return publisher;
        }

        /// <summary>
        /// The input is optional, so a missing MOR is accepted and leads to the list path.
        /// </summary>
        protected override void Validate(IExecuteContext ctx)
        {
            if (ctx.ContainsInput("Compute Resource (MOR)"))
            {
                ValidateRequiredInput("Compute Resource (MOR)", ctx);
            }
        }
    }
}

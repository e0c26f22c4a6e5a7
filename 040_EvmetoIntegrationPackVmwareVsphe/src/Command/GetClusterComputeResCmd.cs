/*
 * Defines the activity that reads vSphere cluster compute resources, in one of two modes chosen by
 * whether "Cluster Compute Resource (MOR)" is present. Without the input, it builds vSphere
 * filters from the activity filters and lets VsphereObjectDomain fill a ComputeResourcePublisher
 * with every matching cluster. With the input, it looks up that single object and publishes it.
 * Both modes publish ComputeResourceAd data.
 */
using Evmeto.IntegrationPack.Vmware.Vsphere.Activities.ActivityData;
using Evmeto.IntegrationPack.Vmware.Vsphere.Context;
using Evmeto.IntegrationPack.Vmware.Vsphere.Publisher;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Command
{
    /// <summary>
    /// When run without parameters this activity will retrieve all vSphere Cluster Compute Resources.
    /// When run with a Cluster Compute Resource (MOR) it will retrieve the attributes of that specific object.
    /// </summary>
    public class GetClusterComputeResCmd : ActivityCmdBase
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("Cluster Compute Resource (MOR)")
                .AsString()
                .NotRequired();

            ctx.DesignOutput("Count")
                .AsNumber();

            // Uses the same ComputeResourceAd shape as GetComputeResCmd, so both activities
            // publish the same fields.
            ctx.DesignCorrelatedOutputs(typeof(ComputeResourceAd));
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            // An absent MOR selects the filtered list path. Whether the input is present is the
            // only switch.
            if (!ctx.ContainsInput("Cluster Compute Resource (MOR)"))
            {
                return GetClusterComputeResources(ctx);
            }

            return GetClusterComputeResource(ctx);
        }

        private static IPublisher GetClusterComputeResource(IExecuteContext ctx)
        {
            var mor = ctx["Cluster Compute Resource (MOR)"].AsString();

            // The single-object path calls the general GetComputeResource with the cluster MOR. It
            // builds the publisher with null filters, so activity filters do not apply to the one
            // item.
            var computeResource = ctx.VsphereObjectDomain.GetComputeResource(mor);
            var publisher = new ComputeResourcePublisher(null);
            publisher.AddItem(computeResource);

            return publisher;
        }

        private static IPublisher GetClusterComputeResources(IExecuteContext ctx)
        {
            // The builder drops filters that IsListFilter flags, while the publisher receives the
            // full filter collection.
            var filterBuilder = new ComputeResourceFilterBuilder(ctx.ActivityFilters);
            var publisher = new ComputeResourcePublisher(ctx.ActivityFilters);

            ctx.VsphereObjectDomain.GetClusterComputeResources(filterBuilder.Build(), publisher);

            return publisher;
        }

        /// <summary>
        /// The MOR is optional, so it is checked only when supplied.
        /// </summary>
        protected override void Validate(IExecuteContext ctx)
        {
            if (ctx.ContainsInput("Cluster Compute Resource (MOR)"))
            {
                ValidateRequiredInput("Cluster Compute Resource (MOR)", ctx);
            }
        }
    }
}

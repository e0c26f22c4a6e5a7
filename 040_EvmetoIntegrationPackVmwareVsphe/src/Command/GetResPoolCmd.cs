/*
 * Returns vSphere resource pools: either one by its MOR, or all pools narrowed by the activity's
 * filters. DoExecute branches on whether the optional Resource Pool (MOR) input is present. The
 * list path builds filters from ctx.ActivityFilters for the domain query. In both paths the
 * ResPoolPublisher is given ctx.ActivityFilters.
 */
using Evmeto.IntegrationPack.Vmware.Vsphere.Activities.ActivityData;
using Evmeto.IntegrationPack.Vmware.Vsphere.Context;
using Evmeto.IntegrationPack.Vmware.Vsphere.Publisher;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Command
{
    public class GetResPoolCmd : ActivityCmdBase
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("Resource Pool (MOR)").AsString().NotRequired();

            ctx.DesignOutput("Count").AsNumber();

            ctx.DesignCorrelatedOutputs(typeof(ResPoolAd));
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            if (ctx.ContainsInput("Resource Pool (MOR)"))
                return GetResPool(ctx);

            // Filters are built only when no MOR was given, so the direct lookup's domain call
            // never receives them.
            var filters = new FilterBuilder<ResPoolAd>(ctx.ActivityFilters);
            return GetResPools(ctx, filters);
        }

        private static IPublisher GetResPools(IExecuteContext ctx, FilterBuilder<ResPoolAd> filters)
        {
            var pub = new ResPoolPublisher(ctx.ActivityFilters);
            ctx.VsphereObjectDomain.GetResPools(filters.Build(), pub);
            return pub;
        }

        private static IPublisher GetResPool(IExecuteContext ctx)
        {
            var mor = ctx["Resource Pool (MOR)"].AsString();

            IVsphereResPool hostObject = ctx.VsphereObjectDomain.GetResPool(mor);
            var resPoolPublisher = new ResPoolPublisher(ctx.ActivityFilters);
            resPoolPublisher.AddItem(hostObject);
            return resPoolPublisher;
        }

        protected override void Validate(IExecuteContext ctx)
        {
            // An absent MOR is valid and selects the list path, so the MOR is checked only when it
            // is supplied.
            if (ctx.ContainsInput("Resource Pool (MOR)"))
                ValidateRequiredInput("Resource Pool (MOR)", ctx);
        }
    }
}

/*
 * Returns vSphere hosts: either one by its MOR, or all hosts narrowed by the activity's filters.
 * DoExecute branches on whether the optional Host (MOR) input is present. The list path builds
 * filters from ctx.ActivityFilters and passes them to the domain, along with a HostPublisher that
 * also receives those filters. The single path publishes the one host returned.
 */
using Evmeto.IntegrationPack.Vmware.Vsphere.Activities.ActivityData;
using Evmeto.IntegrationPack.Vmware.Vsphere.Context;
using Evmeto.IntegrationPack.Vmware.Vsphere.Publisher;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Command
{
    public class GetHostCmd : ActivityCmdBase
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("Host (MOR)").AsString().NotRequired();

            ctx.DesignOutput("Count").AsNumber();

            ctx.DesignCorrelatedOutputs(typeof(HostAd));
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            if (ctx.ContainsInput("Host (MOR)"))
                return GetHost(ctx);

            var filters = new FilterBuilder<HostAd>(ctx.ActivityFilters);
            return GetHosts(ctx, filters);
        }

        private static IPublisher GetHosts(IExecuteContext ctx, FilterBuilder<HostAd> filters)
        {
            var pub = new HostPublisher(ctx.ActivityFilters);
            ctx.VsphereObjectDomain.GetHosts(filters.Build(), pub);
            return pub;
        }

        private static IPublisher GetHost(IExecuteContext ctx)
        {
            var hostMor = ctx["Host (MOR)"].AsString();

            IVsphereHost host = ctx.VsphereObjectDomain.GetHost(hostMor);
            // The direct lookup gives the publisher null instead of the activity filters.
            var hostPublisher = new HostPublisher(null);
            hostPublisher.AddItem(host);
            return hostPublisher;
        }

        protected override void Validate(IExecuteContext ctx)
        {
            // The MOR is validated only when it is supplied, since an absent MOR selects the
            // filtered list.
            if (ctx.ContainsInput("Host (MOR)"))
                ValidateRequiredInput("Host (MOR)", ctx);
        }
    }
}

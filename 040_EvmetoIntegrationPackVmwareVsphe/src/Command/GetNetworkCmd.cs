/*
 * Returns vSphere networks in one of three ways: one by its MOR, all networks, or those of one
 * compute resource, with the activity's filters applied in the list cases. DoExecute first rejects
 * the network and compute resource inputs together, then uses the network MOR if it is present.
 * Otherwise GetNetworks picks the domain overload by whether a compute resource MOR was given.
 * Each path that does not throw returns a NetworkPublisher filled by the domain.
 */
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects;
using Evmeto.IntegrationPack.Vmware.Vsphere.Activities.ActivityData;
using Evmeto.IntegrationPack.Vmware.Vsphere.Context;
using Evmeto.IntegrationPack.Vmware.Vsphere.Publisher;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.Service;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Command
{
    public class GetNetworkCmd : ActivityCmdBase
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("Network (MOR)").AsString().NotRequired();
            ctx.DesignInput("Compute Resource (MOR)").AsString().NotRequired();
            ctx.DesignOutput("Count").AsNumber();

            ctx.DesignCorrelatedOutputs(typeof(NetworkAd));
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            // Both MORs at once are refused, since the single-network lookup has no use for a
            // compute resource and would drop it.
            if (ctx.ContainsInput("Network (MOR)") && ctx.ContainsInput("Compute Resource (MOR)"))
                throw ExceptionFactory.InputsIncompatible("Network (MOR)", "Compute Resource (MOR)");

            if (ctx.ContainsInput("Network (MOR)")) return GetNetwork(ctx);

            var filters = new FilterBuilder<NetworkAd>(ctx.ActivityFilters);
            return GetNetworks(ctx, filters);
        }

        private static IPublisher GetNetworks(IExecuteContext ctx, FilterBuilder<NetworkAd> filters)
        {
            var pub = new NetworkPublisher(ctx.ActivityFilters);
            // The filters are built the same way in both branches; only the scope of the domain
            // query differs.
            if (ctx.ContainsInput("Compute Resource (MOR)"))
            {
                var computeResourceMor = ctx["Compute Resource (MOR)"].AsString();
                ctx.VsphereObjectDomain.GetNetworks(computeResourceMor, filters.Build(), pub);
            }
            else
            {
                ctx.VsphereObjectDomain.GetNetworks(filters.Build(), pub);
            }
            return pub;
        }

        private static IPublisher GetNetwork(IExecuteContext ctx)
        {
            var mor = ctx["Network (MOR)"].AsString();
            IVsphereNetwork network = ctx.VsphereObjectDomain.GetNetwork(mor);
            var networkPublisher = new NetworkPublisher(null);
            networkPublisher.AddItem(network);
            return networkPublisher;
        }

        protected override void Validate(IExecuteContext ctx)
        {
            // Each optional MOR is validated only when present. The rule against supplying both is
            // enforced in DoExecute, not here.
            if (ctx.ContainsInput("Network (MOR)"))
                ValidateRequiredInput("Network (MOR)", ctx);
            if (ctx.ContainsInput("Compute Resource (MOR)"))
                ValidateRequiredInput("Compute Resource (MOR)", ctx);
        }
    }
}

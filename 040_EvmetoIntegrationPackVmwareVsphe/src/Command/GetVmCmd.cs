/*
 * Returns virtual machines: either one by its MOR, or all VMs narrowed by the activity's filters.
 * DoExecute picks the path by whether the optional VM (MOR) input is present. GetVms passes
 * filters built from ctx.ActivityFilters to the domain, along with a VmPublisher holding the same
 * filters. GetVm publishes the single VM returned.
 */
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects;
using Evmeto.IntegrationPack.Vmware.Vsphere.Activities.ActivityData;
using Evmeto.IntegrationPack.Vmware.Vsphere.Context;
using Evmeto.IntegrationPack.Vmware.Vsphere.Publisher;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Command
{
    public class GetVmCmd : ActivityCmdBase
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("VM (MOR)").AsString().NotRequired();

            ctx.DesignOutput("Count").AsNumber();

            ctx.DesignCorrelatedOutputs(typeof(VmAd));
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            return ctx.ContainsInput("VM (MOR)")
                ? GetVm(ctx)
                : GetVms(ctx);
        }

        private IPublisher GetVms(IExecuteContext ctx)
        {
            var filters = new FilterBuilder<VmAd>(ctx.ActivityFilters);

            var pub = new VmPublisher(ctx.ActivityFilters);
            ctx.VsphereObjectDomain.GetVms(filters.Build(), pub);
            return pub;
        }

        private IPublisher GetVm(IExecuteContext ctx)
        {
            var mor = ctx["VM (MOR)"].AsString();

            IVsphereVm vm = ctx.VsphereObjectDomain.GetVm(mor);
            // The single lookup gives the publisher null instead of the activity filters.
            var pub = new VmPublisher(null);
            pub.AddItem(vm);
            return pub;
        }

        protected override void Validate(IExecuteContext ctx)
        {
            // The MOR is checked only when it is present, because an absent MOR selects the list.
            if (ctx.ContainsInput("VM (MOR)"))
                ValidateRequiredInput("VM (MOR)", ctx);
        }
    }
}

/*
 * Defines an activity that returns vSphere datacenters: either one datacenter looked up by its
 * managed object reference, or all of them narrowed by the activity's filters. DoDesign declares
 * an optional MOR input, a Count output and correlated outputs shaped by DatacenterAd. DoExecute
 * picks the path only by whether the MOR input is present. Both paths return a DatacenterPublisher
 * filled through the object domain.
 */
using Evmeto.IntegrationPack.Vmware.Vsphere.Activities.ActivityData;
using Evmeto.IntegrationPack.Vmware.Vsphere.Context;
using Evmeto.IntegrationPack.Vmware.Vsphere.Publisher;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Command
{
    public class GetDatacenterCmd : ActivityCmdBase
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("Datacenter (MOR)").AsString().NotRequired();

            ctx.DesignOutput("Count").AsNumber();

            ctx.DesignCorrelatedOutputs(typeof(DatacenterAd));
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            return ctx.ContainsInput("Datacenter (MOR)")
                ? GetDatacenter(ctx)
                : GetDatacenters(ctx);
        }

        private IPublisher GetDatacenters(IExecuteContext ctx)
        {
            var filters = new FilterBuilder<DatacenterAd>(ctx.ActivityFilters);

            var pub = new DatacenterPublisher(ctx.ActivityFilters);
            ctx.VsphereObjectDomain.GetDatacenters(filters.Build(), pub);
            return pub;
        }

        private IPublisher GetDatacenter(IExecuteContext ctx)
        {
            var mor = ctx["Datacenter (MOR)"].AsString();

            // The single-item path passes null where the list path passes ctx.ActivityFilters to
            // the publisher.
            var pub = new DatacenterPublisher(null);
            IVsphereDatacenter datacenter = ctx.VsphereObjectDomain.GetDatacenter(mor);
            pub.AddItem(datacenter);
            return pub;
        }

        protected override void Validate(IExecuteContext ctx)
        {
            // The MOR is validated only when it is supplied, because leaving it out is how the
            // filtered list is requested.
            if (ctx.ContainsInput("Datacenter (MOR)"))
                ValidateRequiredInput("Datacenter (MOR)", ctx);
        }
    }
}

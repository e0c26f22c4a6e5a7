/*
 * Returns vSphere datastores in one of three ways: one by its MOR, all datastores, or those of one
 * compute resource, with the activity's filters applied in the list cases. DoExecute rejects the
 * two MOR inputs together, then dispatches to GetDatastore or GetDatastores. GetDatastores chooses
 * the domain overload by whether a compute resource MOR was given. Results are collected in a
 * DatastorePublisher that the domain call fills.
 */
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects;
using Evmeto.IntegrationPack.Vmware.Vsphere.Activities.ActivityData;
using Evmeto.IntegrationPack.Vmware.Vsphere.Context;
using Evmeto.IntegrationPack.Vmware.Vsphere.Publisher;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.Service;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Command
{
    public class GetDatastoreCmd : ActivityCmdBase
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("Datastore (MOR)").AsString().NotRequired();
            ctx.DesignInput("Compute Resource (MOR)").AsString().NotRequired();
            ctx.DesignOutput("Count").AsNumber();

            ctx.DesignCorrelatedOutputs(typeof(DatastoreAd));
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            // The datastore and compute resource inputs exclude each other. Supplying both throws
            // before any lookup; otherwise the single-datastore path would ignore the compute
            // resource without saying so.
            if (ctx.ContainsInput("Datastore (MOR)") && ctx.ContainsInput("Compute Resource (MOR)"))
                throw ExceptionFactory.InputsIncompatible("Datastore (MOR)", "Compute Resource (MOR)");

            if (ctx.ContainsInput("Datastore (MOR)")) return GetDatastore(ctx);

            // The filter builder is made only for the list path, because the direct MOR lookup
            // never uses it.
            var filters = new FilterBuilder<DatastoreAd>(ctx.ActivityFilters);
            return GetDatastores(ctx, filters);
        }

        protected override void Validate(IExecuteContext ctx)
        {
            if (ctx.ContainsInput("Datastore (MOR)"))
                ValidateRequiredInput("Datastore (MOR)", ctx);
            if (ctx.ContainsInput("Compute Resource (MOR)"))
                ValidateRequiredInput("Compute Resource (MOR)", ctx);
        }

        private IPublisher GetDatastores(IExecuteContext ctx, FilterBuilder<DatastoreAd> filters)
        {
            var pub = new DatastorePublisher(ctx.ActivityFilters);
            // With a compute resource MOR, the scoped overload lists only that resource's
            // datastores. Otherwise the unscoped overload is called with the same built filters.
            if (ctx.ContainsInput("Compute Resource (MOR)"))
            {
                var computeResourceMor = ctx["Compute Resource (MOR)"].AsString();
                ctx.VsphereObjectDomain.GetDatastores(computeResourceMor, filters.Build(), pub);
            }
            else
            {
                ctx.VsphereObjectDomain.GetDatastores(filters.Build(), pub);
            }
            return pub;
        }

        private IPublisher GetDatastore(IExecuteContext ctx)
        {
            var mor = ctx["Datastore (MOR)"].AsString();
            IVsphereDatastore datastore = ctx.VsphereObjectDomain.GetDatastore(mor);
            var datastorePublisher = new DatastorePublisher(null);
            datastorePublisher.AddItem(datastore);
            return datastorePublisher;
        }
    }
}

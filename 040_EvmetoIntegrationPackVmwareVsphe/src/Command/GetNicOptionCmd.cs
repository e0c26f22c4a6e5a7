/*
 * Lists the NIC options that a compute resource offers for a given guest OS. The object domain
 * resolves them from the compute resource MOR and the guest OS ID. Both inputs are designed as
 * required and both are validated, so DoExecute reads them directly and passes them, with a
 * NicOptionPublisher, for the domain to fill.
 */
using Evmeto.IntegrationPack.Vmware.Vsphere.Activities.ActivityData;
using Evmeto.IntegrationPack.Vmware.Vsphere.Context;
using Evmeto.IntegrationPack.Vmware.Vsphere.Publisher;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Command
{
    public class GetNicOptionCmd : ActivityCmdBase
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("Compute Resource (MOR)").AsString();
            ctx.DesignInput("Guest OS ID").AsString();

            ctx.DesignOutput("Count").AsNumber();

            ctx.DesignCorrelatedOutputs(typeof(NicOptionAd));
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var computeResourceMor = ctx["Compute Resource (MOR)"].AsString();
            var guestOsId = ctx["Guest OS ID"].AsString();
            var pub = new NicOptionPublisher();
            ctx.VsphereObjectDomain.GetNics(computeResourceMor, guestOsId, pub);
            return pub;
        }

        protected override void Validate(IExecuteContext ctx)
        {
            ValidateRequiredInput("Compute Resource (MOR)", ctx);
            ValidateRequiredInput("Guest OS ID", ctx);
        }
    }
}

/*
 * Lists the guest operating systems available for a compute resource identified by its MOR. The
 * input is required, so Validate always checks it and DoExecute reads it without a presence test.
 * The object domain then fills a GuestOsPublisher with the results.
 */
using Evmeto.IntegrationPack.Vmware.Vsphere.Activities.ActivityData;
using Evmeto.IntegrationPack.Vmware.Vsphere.Context;
using Evmeto.IntegrationPack.Vmware.Vsphere.Publisher;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Command
{
    public class GetGuestOsCmd : ActivityCmdBase
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("Compute Resource (MOR)").AsString();

            ctx.DesignOutput("Count").AsNumber();

            ctx.DesignCorrelatedOutputs(typeof(GuestOsAd));
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var computeResourceMor = ctx["Compute Resource (MOR)"].AsString();

            var pub = new GuestOsPublisher();
            ctx.VsphereObjectDomain.GetGuestOs(computeResourceMor, pub);
            return pub;
        }

        protected override void Validate(IExecuteContext ctx)
        {
            ValidateRequiredInput("Compute Resource (MOR)", ctx);
        }
    }
}

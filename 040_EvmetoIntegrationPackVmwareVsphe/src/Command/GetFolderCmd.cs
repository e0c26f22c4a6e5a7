/*
 * Defines an activity with no inputs that lists vSphere folders. DoExecute hands a new
 * FolderPublisher to the object domain, which fills it, and DoDesign declares a Count output plus
 * correlated outputs shaped by FolderAd.
 */
using Evmeto.IntegrationPack.Vmware.Vsphere.Activities.ActivityData;
using Evmeto.IntegrationPack.Vmware.Vsphere.Context;
using Evmeto.IntegrationPack.Vmware.Vsphere.Publisher;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Command
{
    public class GetFolderCmd : ActivityCmdBase
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignOutput("Count").AsNumber();

            ctx.DesignCorrelatedOutputs(typeof(FolderAd));
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var pub = new FolderPublisher();
            ctx.VsphereObjectDomain.GetFolders(pub);
            return pub;
        }

        /// <summary>
        /// There is nothing to validate, because no inputs are designed.
        /// </summary>
        protected override void Validate(IExecuteContext ctx)
        {
        }
    }
}

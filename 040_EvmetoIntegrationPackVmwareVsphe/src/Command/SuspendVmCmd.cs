using Evmeto.IntegrationPack.Vmware.Vsphere.Context;
using Evmeto.IntegrationPack.Vmware.Vsphere.Publisher;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Command
{
    /// <summary>
    /// Command handler for performing the 'Suspend VM' action. 
    /// This command handles the design and execute phase of that action
    /// </summary>
    public class SuspendVmCmd : ActivityCmdBase
    {
        /// <summary>
        /// Designs the inputs and output for this command
        /// </summary>
        protected override void DoDesign(IDesignContext ctx)
        {
            // The VM reference is the only input; the action has no wait or timeout options.
            ctx.DesignInput("VM (MOR)").AsString();
        }

        /// <summary>
        /// Validates the inputs in design mode
        /// </summary>
        protected override void Validate(IExecuteContext ctx)
        {
            this.ValidateRequiredInput("VM (MOR)", ctx);
        }

        /// <summary>
        /// Executes the runtime phase of this command
        /// </summary>
        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var vmMor = ctx["VM (MOR)"].AsString();
            
            // Returns without publishing data; any failure from SuspendVm propagates to the
            // caller.
            ctx.VmDomain.SuspendVm(vmMor);

            return NullPublisher;
        }
    }
}

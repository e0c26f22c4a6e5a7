using Evmeto.IntegrationPack.Vmware.Vsphere.Context;
using Evmeto.IntegrationPack.Vmware.Vsphere.Publisher;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Command
{
    /// <summary>
    /// Command handler for performing the 'Stop VM' action. 
    /// This command handles the design and execute phase of that action
    /// </summary>
    public class StopVmCmd : ActivityCmdBase
    {
        /// <summary>
        /// Designs the inputs and output for this command
        /// </summary>
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("VM (MOR)").AsString();
            ctx.DesignInput("Shutdown Guest OS").AsBool().WithBoolBrowser().WithDefaultValue(true);
            // Required boolean, so Validate checks it unconditionally along with the VM and
            // guest-shutdown inputs.
            ctx.DesignInput("Wait for VM Powered Off").AsBool().WithBoolBrowser().WithDefaultValue(true);
            ctx.DesignInput("Wait Timeout (seconds)").AsInt32().WithDefaultValue(60).NotRequired();
        }

        /// <summary>
        /// Executes the runtime phase of this command
        /// </summary>
        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var vmMor = ctx["VM (MOR)"].AsString();
            var shutDownGuest = ctx["Shutdown Guest OS"].AsBoolean();
            var waitForPowerOff = ctx["Wait for VM Powered Off"].AsBoolean();

            // Zero is the timeout passed when the runbook leaves the input unset, not the designed
            // default of 60.
            var waitTimeout = 0;
            if (ctx.ContainsInput("Wait Timeout (seconds)"))
            {
                waitTimeout = ctx["Wait Timeout (seconds)"].AsInt32();
            }
            
            ctx.VmDomain.StopVm(vmMor, shutDownGuest, waitForPowerOff, waitTimeout);

            return NullPublisher;
        }

        /// <summary>
        /// Validates the inputs in design mode
        /// </summary>
        protected override void Validate(IExecuteContext ctx)
        {
            this.ValidateRequiredInput("VM (MOR)", ctx);
            this.ValidateRequiredInput("Shutdown Guest OS", ctx);
            this.ValidateRequiredInput("Wait for VM Powered Off", ctx);
            if (ctx.ContainsInput("Wait Timeout (seconds)"))
            {
                this.ValidateRequiredInput("Wait Timeout (seconds)", ctx);
            }
        }

    }
}

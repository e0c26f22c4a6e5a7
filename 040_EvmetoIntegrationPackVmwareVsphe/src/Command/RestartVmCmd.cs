using System.Collections.Generic;

using Evmeto.IntegrationPack.Vmware.Vsphere.Context;
using Evmeto.IntegrationPack.Vmware.Vsphere.Publisher;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Command
{
    /// <summary>
    /// Command handler for performing the 'Restart VM' action. 
    /// This command handles the design and execute phase of that action
    /// </summary>
    public class RestartVmCmd : ActivityCmdBase
    {
        /// <summary>
        /// Designs the inputs and output for this command
        /// </summary>
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("VM (MOR)").AsString();
            // Both this input and "Wait For" are designed as required, so Validate checks them
            // unconditionally.
            ctx.DesignInput("Reboot Guest OS").AsBool().WithBoolBrowser().WithDefaultValue(true);
            ctx.DesignInput("Wait For").AsString().WithListBrowser(Strings.WaitForOptions.List).WithDefaultValue("VM Powered On");
            ctx.DesignInput("Wait Timeout (seconds)").AsInt32().WithDefaultValue(60).NotRequired();
        }

        /// <summary>
        /// Validates the inputs in design mode
        /// </summary>
        protected override void Validate(IExecuteContext ctx)
        {
            this.ValidateRequiredInput("VM (MOR)", ctx);
            this.ValidateRequiredInput("Reboot Guest OS", ctx);
            this.ValidateRequiredInput("Wait For", ctx);
            
            // The timeout is optional, so it is validated only when the runbook supplies it.
            if (ctx.ContainsInput("Wait Timeout (seconds)"))
            {
                this.ValidateRequiredInput("Wait Timeout (seconds)", ctx);
            }

        }

        /// <summary>
        /// Executes the runtime phase of this command
        /// </summary>
        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var vmMor = ctx["VM (MOR)"].AsString();
            var rebootGuestOs = ctx["Reboot Guest OS"].AsBoolean();
            var waitFor = ctx["Wait For"].AsString();
            // Like StartVmCmd and StopVmCmd, fall back to zero when the timeout is absent.
            var waitTimeout = ctx.ContainsInput("Wait Timeout (seconds)") ? ctx["Wait Timeout (seconds)"].AsInt32() : 0;

            ctx.VmDomain.RestartVm(vmMor, rebootGuestOs, waitFor, waitTimeout);

            return NullPublisher;
        }
    }
}

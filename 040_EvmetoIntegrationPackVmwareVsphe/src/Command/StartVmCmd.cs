/*
 * Defines the 'Start VM' activity. DoDesign declares a required VM reference and wait mode plus
 * optional datacenter, automation-level, reserve-resources and timeout inputs. Validate always
 * checks the required inputs and checks the optional ones only when present. DoExecute reads the
 * inputs, packs the two placement settings into a StartVmOptions through the helper, passes
 * everything to VmDomain.StartVm and publishes nothing.
 */
using System;
using System.Collections.Generic;

using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;
using Evmeto.IntegrationPack.Vmware.Vsphere.Context;
using Evmeto.IntegrationPack.Vmware.Vsphere.Publisher;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Command
{
    /// <summary>
    /// Command handler for performing the 'Start VM' action. 
    /// This command handles the design and execute phase of that action
    /// </summary>
    public class StartVmCmd : ActivityCmdBase
    {
        /// <summary>
        /// Designs the inputs and output for this command
        /// </summary>
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("VM (MOR)").AsString();
            ctx.DesignInput("Wait For").AsString().WithListBrowser(Strings.WaitForOptions.List).WithDefaultValue("VM Powered On");
            ctx.DesignInput("Datacenter (MOR)").AsString().NotRequired();
            // The list and default use raw option strings, which StartVmOptions forwards unchanged
            // under the OverrideAutomationLevel key.
            ctx.DesignInput("Override Automation Level").AsString().WithListBrowser(Strings.OverrideAutomationLevelOptions.List).WithDefaultValue("fullyAutomated").NotRequired();
            ctx.DesignInput("Reserve Resources").AsBool().WithBoolBrowser().WithDefaultValue(true).NotRequired();
            ctx.DesignInput("Wait Timeout (seconds)").AsInt32().WithDefaultValue(60).NotRequired();
        }

        /// <summary>
        /// Executes the runtime phase of this command
        /// </summary>
        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var vmMor = ctx["VM (MOR)"].AsString();
            var datacenterMor = ctx["Datacenter (MOR)"].AsString();
            var waitFor = ctx["Wait For"].AsString();

            // Zero stands for an absent timeout; a supplied value (60 by default at design time)
            // replaces it.
            var waitTimeout = 0;
            if (ctx.ContainsInput("Wait Timeout (seconds)"))
            {
                waitTimeout = ctx["Wait Timeout (seconds)"].AsInt32();
            }

            var operationOptions = StartVmOptions(ctx);

            ctx.VmDomain.StartVm(vmMor, datacenterMor, operationOptions, waitFor, waitTimeout);

            return NullPublisher;
        }

        /// <summary>
        /// Validates the inputs in design mode
        /// </summary>
        protected override void Validate(IExecuteContext ctx)
        {
            this.ValidateRequiredInput("VM (MOR)", ctx);
            this.ValidateRequiredInput("Wait For", ctx);

            // Optional inputs are checked only when the activity carries them, so leaving one out
            // never fails validation.
            if (ctx.ContainsInput("Datacenter (MOR)"))
            {
                this.ValidateRequiredInput("Datacenter (MOR)", ctx);
            }

            if (ctx.ContainsInput("Override Automation Level"))
            {
                this.ValidateRequiredInput("Override Automation Level", ctx);
            }

            if (ctx.ContainsInput("Reserve Resources"))
            {
                this.ValidateRequiredInput("Reserve Resources", ctx);
            }

            if (ctx.ContainsInput("Wait Timeout (seconds)"))
            {
                this.ValidateRequiredInput("Wait Timeout (seconds)", ctx);
            }
        }

        /// <summary>
        /// Adds a key only for each optional input that is present, so an absent input leaves no
        /// entry at all. The boolean reserve flag is passed as lowercase text, so a value read as
        /// "True" becomes "true".
        /// </summary>
        private static StartVmOptions StartVmOptions(IInputContext ctx)
        {
            var startVmOptions = new StartVmOptions();

            if (ctx.ContainsInput("Override Automation Level"))
            {
                startVmOptions.Add("OverrideAutomationLevel", ctx["Override Automation Level"].AsString());
            }

            if (ctx.ContainsInput("Reserve Resources"))
            {
                startVmOptions.Add("ReserveResources", ctx["Reserve Resources"].AsString().ToLower());
            }

            return startVmOptions;
        }
    }
}

using System;

using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;
using Evmeto.IntegrationPack.Vmware.Vsphere.Context;
using Evmeto.IntegrationPack.Vmware.Vsphere.Publisher;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Command
{
    /// <summary>
    /// Command handler for performing the 'Update VM Memory' action. 
    /// This command handles the design and execute phase of that action
    /// </summary>
    public class UpdateVmMemoryCmd : ActivityCmdBase
    {
        /// <summary>
        /// Designs the inputs and output for this command
        /// </summary>
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("VM (MOR)").AsString();
            // Int64 megabytes; required, so it is validated unconditionally.
            ctx.DesignInput("Memory (MB)").AsInt64();
        }

        /// <summary>
        /// Executes the runtime phase of this command
        /// </summary>
        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var vmInfo = new UpdateVmInfo(ctx["VM (MOR)"].AsString());
            // The value is passed through unchanged; range checks are left to UpdateVmMemory.
            vmInfo.MemoryMb = ctx["Memory (MB)"].AsInt64();
            
            ctx.VmDomain.UpdateVmMemory(vmInfo);

            return NullPublisher;
        }

        /// <summary>
        /// Validates the inputs in design mode
        /// </summary>
        protected override void Validate(IExecuteContext ctx)
        {
            this.ValidateRequiredInput("VM (MOR)", ctx);
            this.ValidateRequiredInput("Memory (MB)", ctx);
        }
    }
}

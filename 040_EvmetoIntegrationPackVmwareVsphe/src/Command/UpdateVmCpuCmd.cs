using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;
using Evmeto.IntegrationPack.Vmware.Vsphere.Context;
using Evmeto.IntegrationPack.Vmware.Vsphere.Publisher;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Command
{
    /// <summary>
    /// Command handler for performing the 'Update VM CPU' action. 
    /// This command handles the design and execute phase of that action
    /// </summary>
    public class UpdateVmCpuCmd : ActivityCmdBase
    {
        /// <summary>
        /// Designs the inputs and output for this command
        /// </summary>
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("VM (MOR)").AsString();
            // Both counts are optional; for example 8 total cores with 4 per socket gives 2
            // sockets.
            ctx.DesignInput("Total Number of Cores").AsInt32().NotRequired();
            ctx.DesignInput("Number of Cores Per Socket").AsInt32().NotRequired();
        }

        /// <summary>
        /// Executes the runtime phase of this command
        /// </summary>
        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var vmInfo = new UpdateVmInfo(ctx["VM (MOR)"].AsString());
            // Each count is read only when supplied, so an unset count keeps its default in vmInfo.
            if (ctx.ContainsInput("Total Number of Cores"))
            {
                vmInfo.TotalNumberOfCores      = ctx["Total Number of Cores"].AsInt32();
            }
            if (ctx.ContainsInput("Number of Cores Per Socket"))
            {
                vmInfo.NumberOfCoresPerSocket  = ctx["Number of Cores Per Socket"].AsInt32();
            }

            ctx.VmDomain.UpdateVmCpu(vmInfo);

            return NullPublisher;
        }

        /// <summary>
        /// Validates the inputs in design mode
        /// </summary>
        protected override void Validate(IExecuteContext ctx)
        {
            this.ValidateRequiredInput("VM (MOR)", ctx);
            if (ctx.ContainsInput("Total Number of Cores"))
            {
                this.ValidateRequiredInput("Total Number of Cores", ctx);
            }
            if (ctx.ContainsInput("Number of Cores Per Socket"))
            {
                this.ValidateRequiredInput("Number of Cores Per Socket", ctx);
            }
        }
    }
}

/*
 * Remanages one node. The node ID is designed as a string input, read as Int32 and passed to the
 * service's RemanageNode, and no data is published.
 */
using Evmeto.IntegrationPack.SolarWinds.Context;
using Evmeto.IntegrationPack.SolarWinds.Publisher;

namespace Evmeto.IntegrationPack.SolarWinds.Command
{
    public class ManageNodeCmd : SolarWindsCmd
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("Node ID").AsString(); 
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            int id = ctx["Node ID"].AsInt32();
            // An ID that cannot be read as Int32 fails at AsInt32 before the service is called.
            ctx.Service.RemanageNode(id);

            return NullPublisher;
        }

        protected override void Validate(IExecuteContext ctx)
        {
            ValidateRequiredInput("Node ID", ctx);
        }
    }
}

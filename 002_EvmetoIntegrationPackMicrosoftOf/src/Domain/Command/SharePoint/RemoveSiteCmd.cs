/*
 * Deletes the SharePoint site at the given URL through the service and publishes nothing. The URL
 * is the only input and it is required.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Microsoft.Office365.Domain.Command.SharePoint
{
    public class RemoveSiteCmd : ActivityCommandSp
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("Remove Site URL").AsString();
        }

        protected override void Validate(IExecuteContext ctx)
        {
            ValidateRequiredInput("Remove Site URL", ctx);
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var url = ctx["Remove Site URL"].AsString();

            ((IExecuteContextSp)ctx).SpService.RemoveSite(url);

            return new NullPublisher();
        }
    }
}

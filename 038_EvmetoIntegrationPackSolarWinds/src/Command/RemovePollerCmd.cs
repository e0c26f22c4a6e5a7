/*
 * Removes pollers named by URI; the input is required and must pass ValidatePollerUri before
 * execution.
 */
using System.Linq;
using Evmeto.IntegrationPack.SolarWinds.Context;
using Evmeto.IntegrationPack.SolarWinds.Publisher;

namespace Evmeto.IntegrationPack.SolarWinds.Command
{
    public class RemovePollerCmd : SolarWindsCmd
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("Poller URI").AsString();
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            // Multiple pollers are removed in one Delete call by separating URIs with '|'; the
            // same Delete is used for nodes.
            var uris = ctx.GetInputValue("Poller URI").AsString().Split('|').ToList();
            ctx.Service.Delete(uris);

            return new NullPublisher();
        }

        protected override void Validate(IExecuteContext ctx)
        {
            ValidateRequiredInput("Poller URI", ctx);
            ValidatePollerUri("Poller URI", ctx);
        }
    }
}

/*
 * Clears one or more alerts named by a comma-separated list of trigger object IDs, once the input
 * is present and the IDs pass ValidateAlertObjectIds.
 */
using System.Linq;
using Evmeto.IntegrationPack.SolarWinds.Context;
using Evmeto.IntegrationPack.SolarWinds.Publisher;

namespace Evmeto.IntegrationPack.SolarWinds.Command
{
    public class ClearAlertCmd : SolarWindsCmd
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("Alert Trigger Object ID").AsString();
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            // For example "12,40" becomes [12, 40]; a non-numeric entry makes long.Parse throw
            // before anything is cleared.
            var ids = ctx["Alert Trigger Object ID"].AsString().Split(',').Select(long.Parse).ToList();
            ValidateAlertObjectIds(ids, ctx);

            ctx.Service.ClearAlerts(ids);
            return NullPublisher;
        }

        protected override void Validate(IExecuteContext ctx)
        {
            ValidateRequiredInput("Alert Trigger Object ID", ctx);
        }
    }
}

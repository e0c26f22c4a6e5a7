/*
 * Clears the acknowledgement on one or more alerts. Comma-separated trigger object ids are parsed,
 * checked against Orion.AlertObjects, and then sent to the service in one call.
 */
using System.Linq;
using Evmeto.IntegrationPack.SolarWinds.Context;
using Evmeto.IntegrationPack.SolarWinds.Publisher;

namespace Evmeto.IntegrationPack.SolarWinds.Command
{
    public class UnacknowledgeAlertCmd : SolarWindsCmd
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("Alert Trigger Object ID").AsString();
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var objectIdsStr = ctx["Alert Trigger Object ID"].AsString();

            // E.g. "7,9" gives [7, 9]. A trailing comma leaves an empty entry, and long.Parse
            // throws FormatException.
            var objectIds = objectIdsStr.Split(',').Select(long.Parse).ToList();
            ValidateAlertObjectIds(objectIds, ctx);

            ctx.Service.UnacknowledgeAlerts(objectIds);
            return NullPublisher;
        }

        protected override void Validate(IExecuteContext ctx)
        {
            ValidateRequiredInput("Alert Trigger Object ID", ctx);
        }
    }
}

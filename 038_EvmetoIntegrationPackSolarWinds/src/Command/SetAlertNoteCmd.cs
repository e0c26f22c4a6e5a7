/*
 * Sets one note on one or more alerts. The comma-separated trigger object ids are parsed and
 * checked to exist, then sent with the note to the service in one call.
 */
using System.Linq;
using Evmeto.IntegrationPack.SolarWinds.Context;
using Evmeto.IntegrationPack.SolarWinds.Publisher;

namespace Evmeto.IntegrationPack.SolarWinds.Command
{
    public class SetAlertNoteCmd : SolarWindsCmd
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("Alert Trigger Object ID").AsString();
            ctx.DesignInput("Alert Note").AsString();
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var objectIdsStr = ctx["Alert Trigger Object ID"].AsString();
            var note = ctx["Alert Note"].AsString();

            // E.g. "12, 15" gives [12, 15]. An empty or non-numeric entry makes long.Parse throw
            // FormatException.
            var objectIds = objectIdsStr.Split(',').Select(long.Parse).ToList();
            // Runs before the update, so no note is written when any id is unknown.
            ValidateAlertObjectIds(objectIds, ctx);

            ctx.Service.SetAlertNote(objectIds, note);
            return NullPublisher;
        }

        protected override void Validate(IExecuteContext ctx)
        {
            ValidateRequiredInput("Alert Trigger Object ID", ctx);
            ValidateRequiredInput("Alert Note", ctx);
        }
    }
}
